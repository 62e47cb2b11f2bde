/*
 * On Awake, instantiates each persistent prefab only when no instance of it is found yet, so
 * reloading this scene does not create duplicates.
 */
using UnityEngine;

public class InitPersistentObjects : MonoBehaviour
{
    [SerializeField] private GameObject persistentDataManagerPrefab;    
    [SerializeField] private GameObject persistentObjectsPrefab;

    void Awake()
    {
        if (PersistentDataManager.Instance == null && persistentDataManagerPrefab != null)
        {
            Instantiate(persistentDataManagerPrefab);
        }

        if (GameObject.FindObjectOfType<PersistentObjects>() == null)
        {
            Instantiate(persistentObjectsPrefab);
        }
    }
}

using UnityEngine;
using CallaZa;

public class StandAloneEditorSceneSupport : MonoBehaviour {
    
    [SerializeField]
    private GameObject persistentDataManagerPrefab;

    [SerializeField]
    private GameObject persistentObjectsPrefab;

    void Awake() {
        // only needed when running stand alone, not when launch from main menu
        bool running_standalone = FindObjectOfType<StandaloneLevelController>() != null;
        if (!running_standalone) {
            Instantiate(persistentDataManagerPrefab);
        }
    }
}

/*
 * Gives each component type T one shared instance: the Instance getter finds one in the scene or
 * creates a hidden one on demand, and Awake keeps the first registered copy across scene loads.
 */
using UnityEngine;

public class GenericSingletonMonoBehaviour<T> : MonoBehaviour where T:Component
{  
    private static T _instance;
    
    protected static T Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<T> ();        
                if (_instance == null) {
                    GameObject obj = new GameObject();
                    obj.hideFlags = HideFlags.DontSave | HideFlags.HideInHierarchy;
                    _instance = obj.AddComponent<T> ();
                    DontDestroyOnLoad (obj);
                }          
            }
            return _instance;
        }
    }
    
    
    protected virtual void Awake ()
    {
        DontDestroyOnLoad (this.gameObject);
        // A later copy of T whose Awake runs after one is registered destroys its own GameObject.
        if (_instance == null || _instance == this as T) {
            _instance = this as T;        
        } else {
            DestroyObject (gameObject);
        }
    }    
}

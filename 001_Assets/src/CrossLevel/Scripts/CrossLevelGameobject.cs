using UnityEngine;

// An object the standalone level controller switches on and off while scenes load: it registers with the
// build index of its own scene, and is switched to the scene's state (or the opposite, when StateToSwitch is false).
public class CrossLevelGameobject : MonoBehaviour
{
    public bool StateToSwitch = true;

    private int levelIndex = -1;
    private bool registered = false;

    public bool CurrentState
    {
        set { gameObject.SetActive(value); }
    }

    private void Start()
    {
        levelIndex = gameObject.scene.buildIndex;
        if (levelIndex >= 0 && StandaloneLevelController.Instance != null)
        {
            registered = StandaloneLevelController.Instance.RegisterObject(levelIndex, this);
        }
    }

    private void OnDestroy()
    {
        if (registered && StandaloneLevelController.Instance != null)
        {
            StandaloneLevelController.Instance.UnregisterObject(levelIndex, this);
        }
    }
}

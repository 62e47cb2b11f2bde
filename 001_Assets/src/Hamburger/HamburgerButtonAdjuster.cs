using UnityEngine;
/// <summary>
/// hamburger button adjuster script attaches to the hamburger button object
///     Lobby height is initialized in the start funcion
///     Slot height is Serialized for inspector.
/// </summary>
public class HamburgerButtonAdjuster : MonoBehaviour 
{
    private float LobbyHeight;  
    [SerializeField]private float SlotHeight;

    void Start()
    {
        LobbyHeight = transform.localPosition.y;
    }

    void OnLevelWasLoaded(int level)
    {
        Vector3 newPosition = transform.localPosition;
        if (Application.loadedLevelName == Lobby.SCENE_NAME)
        {
            newPosition.y = LobbyHeight;
        }
        else
        {
            newPosition.y = SlotHeight;
        }
        transform.localPosition = newPosition;
    }
}

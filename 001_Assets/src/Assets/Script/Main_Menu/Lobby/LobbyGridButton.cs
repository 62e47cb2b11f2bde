using UnityEngine;

// A tile of the lobby grid, pressed through the tk2dUIItem on the same object
[RequireComponent(typeof(tk2dUIItem))]
public class LobbyGridButton : MonoBehaviour {

    // How far the tile may move between press and release (the page being dragged) and still count as a tap
    [SerializeField] float DragTolerance = 0.1f;

    tk2dUIItem uiItem;
    Vector3 downPosition;

    protected virtual void Start() {
        uiItem = GetComponent<tk2dUIItem>();
        AddListeners();
    }

    void OnEnable() {
        AddListeners();
    }

    protected virtual void OnDisable() {
        if (uiItem != null) {
            uiItem.OnDown -= Down;
            uiItem.OnClick -= Click;
        }
    }

    void AddListeners() {
        if (uiItem != null) {
            uiItem.OnDown -= Down;
            uiItem.OnClick -= Click;
            uiItem.OnDown += Down;
            uiItem.OnClick += Click;
        }
    }

    void Down() {
        downPosition = transform.position;
    }

    void Click() {
        OnUp();
    }

    // Returns false when the press is not taken as a tap on this tile
    protected virtual bool OnUp() {
        return Vector3.Distance(transform.position, downPosition) <= DragTolerance;
    }
}

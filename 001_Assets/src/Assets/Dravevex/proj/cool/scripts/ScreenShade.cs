/*
 * Keeps one persistent shade object, reached through static methods that do nothing until an
 * instance has woken. It counts Show and Hide calls, exposes a dialog camera and sets its own
 * depth.
 */
using UnityEngine;

public class ScreenShade : MonoBehaviour
{
    public GameObject shade;
    public GameObject uiitem;
    public Camera DialogCamera;
    /// <summary>
    /// Net number of Show calls not yet matched by Hide.
    /// </summary>
    private int showCount;

    private static ScreenShade Instance;
    public static Camera DlgCam
    {
        get
        {
            return Instance.DialogCamera;
        }
    }

    void Awake()
    {
        if (shade == null)
        {
            shade = this.gameObject;
        }

        // The most recent Awake replaces any earlier instance.
        Instance = this;

        DontDestroyOnLoad(this.gameObject);
    }

    public static void Show()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.showCount++;
    }

    public static void Hide()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.showCount--;

        // The floor at zero stops surplus Hide calls from going negative, so a later Show brings
        // the count to 1.
        Instance.showCount = Mathf.Max(Instance.showCount, 0);
    }

    public static void SetDepth(float depth)
    {
        if (Instance == null)
        {
            return;
        }

        // Moves the shade object along z only.
        Instance.transform.SetPosZ(depth);
    }
}

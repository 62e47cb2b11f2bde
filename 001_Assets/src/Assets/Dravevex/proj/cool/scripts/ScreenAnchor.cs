/*
 * Each frame, including in the editor, moves the object so that a chosen point of its content
 * bounds sits at a chosen fraction of the camera's view. MyX and MyY pick that point, and ScreenX
 * and ScreenY pick the view fraction.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenAnchor : MonoBehaviour
{
    public Camera MyCamera;

    public float MyX = 0.5f;
    public float MyY = 0.5f;
    public float ScreenX = 0.5f;
    public float ScreenY = 0.5f;

    private void Update()
    {
        if (MyCamera == null)
        {
            MyCamera = Camera.main;
        }

        Bounds bounds = transform.GetContentBounds(true);
        Vector3 lowerLeft = MyCamera.ViewportToWorldPoint(new Vector2(0f, 0f));
        Vector3 upperRight = MyCamera.ViewportToWorldPoint(new Vector2(1f, 1f));

        // The factor reduces to 0.5 - MyX: for a width of 4, MyX 0 shifts by +2, 0.5 by 0 and 1 by
        // -2.
        Vector2 anchorOffset = new Vector2(bounds.size.x * -((MyX - 1f) + .5f),
                                           bounds.size.y * -((MyY - 1f) + .5f));
        // ScreenX 0 gives the view's left edge, 1 its right edge, and 0.5 its centre.
        Vector2 screenPos = new Vector2(lowerLeft.x + (upperRight.x - lowerLeft.x) * ScreenX,
                                                      lowerLeft.y + (upperRight.y - lowerLeft.y) * ScreenY);
        
        this.transform.SetPosition2D(screenPos + anchorOffset);
    }
}

/*
 * Each frame, shifts the object by the smallest amount that brings its content bounds back inside
 * the camera's view. Each axis is checked on its own, and the shift is applied with a single
 * Translate.
 */
using UnityEngine;

public class ScreenClamp : MonoBehaviour
{
    public Camera MyCamera;
    
    private void Update()
    {
        if (MyCamera == null)
        {
            MyCamera = Camera.main;
        }

        Bounds bounds = transform.GetContentBounds(true);
        Vector3 lowerLeft = MyCamera.ViewportToWorldPoint(new Vector2(0f, 0f));
        Vector3 upperRight = MyCamera.ViewportToWorldPoint(new Vector2(1f, 1f));

        float xOffset = 0.0f;
        // The bounds are added to the transform position, so they are treated as offsets from it.
        float xMin = this.transform.position.x + bounds.min.x;
        float xMax = this.transform.position.x + bounds.max.x;
        // The far edge is checked first. If the content is wider than the view, the right edge is
        // aligned and the left still overhangs. Example: view right at 10 and xMax 12 give xOffset
        // -2.
        if (xMax > upperRight.x)
        {
            xOffset = upperRight.x - xMax;
        }
        else if (xMin < lowerLeft.x)
        {
            xOffset = lowerLeft.x - xMin;
        }

        float yOffset = 0.0f;
        float yMax = this.transform.position.y + bounds.max.y;
        float yMin = this.transform.position.y + bounds.min.y;
        if (yMax > upperRight.y)
        {
            yOffset = upperRight.y - yMax;
        }
        else if (yMin < lowerLeft.y)
        {
            yOffset = lowerLeft.y - yMin;
        }
        
        this.transform.Translate(new Vector3(xOffset, yOffset, 0.0f));
    }
}

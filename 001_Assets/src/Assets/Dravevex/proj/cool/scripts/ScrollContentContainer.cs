/*
 * Holds a scroll area's limits, either as a Bounds or as separate min and max values. In Awake,
 * the Bounds can be filled from this object's renderer or from its content including children.
 */
using UnityEngine;

public class ScrollContentContainer : MonoBehaviour
{
    public bool UseBounds = false;

    public Bounds bounds;
    public bool UseRendererBounds;
    public bool IncludeChildRenderers;

    //These are assigned if UseBounds is false
    public float MinX;
    public float MaxX;
    public float MinY;
    public float MaxY;

    void Awake()
    {
        if (UseRendererBounds)
        {
            this.bounds = this.GetComponent<Renderer>().bounds;

            if (IncludeChildRenderers)
            {
                // Child-inclusive bounds replace the renderer bounds read just above.
                this.bounds = this.transform.GetContentBounds(true);
            }
        }
    }
}

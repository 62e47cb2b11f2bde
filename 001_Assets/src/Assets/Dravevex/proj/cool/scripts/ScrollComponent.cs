/*
 * Drags a content container with the pointer while the input item is held, moving it by the
 * world-space pointer delta each frame and clamping the result. TouchBegan and TouchEnded are
 * hooked to the input item in OnEnable and switch touchDown on and off. While touchDown is set,
 * Update compares the current pointer position with touchLocation, then moves and clamps the
 * content. The limits come either from the content's bounds measured against this object's
 * renderer or from fixed min and max values on the content.
 */
using UnityEngine;

public class ScrollComponent : MonoBehaviour
{
    public ScrollContentContainer content;
    public tk2dUIItem inputItem;
    public tk2dUIMask topMask;
    public tk2dUIMask bottomMask;

    public bool ScrollX = false;
    public bool ScrollY = true;
    public bool InvertX = false;
    public bool InvertY = false;

    public float ScrollPercentX { get; private set; }
    public float ScrollPercentY { get; private set; }
    public float MaxSpeed = 50f;
    public float Dampen = 1f;

    public event System.Action<Vector3> OnScroll;
    public event System.Action<tk2dUIItem> OnElementClicked;

    bool touchDown = false;

    bool wasTouchDown = false;
    Vector2 touchLocation = Vector2.zero;
    float curVelSampleTime = 0f;

    private void OnEnable()
    {
        if (inputItem != null)
        {
            // Lets presses on child items count as presses on this item.
            inputItem.registerPressFromChildren = true;
            inputItem.OnDownUIItem += TouchBegan;
            inputItem.OnReleaseUIItem += TouchEnded;
        }
        

        if (topMask != null)
        {
            topMask.anchor = tk2dBaseSprite.Anchor.LowerCenter;
            // Places the top mask at the upper edge of this renderer's bounds, anchored at its
            // lower center so it covers what lies above; the bottom mask is the mirror image
            // below.
            topMask.transform.localPosition = new Vector3(0, this.transform.GetComponent<Renderer>().bounds.extents.y, 0);
        }

        if (bottomMask != null)
        {
            bottomMask.anchor = tk2dBaseSprite.Anchor.UpperCenter;
            bottomMask.transform.localPosition = new Vector3(0, -this.transform.GetComponent<Renderer>().bounds.extents.y, 0);
        }
    }

    private void OnDisable()
    {
        if (inputItem != null)
        {
            inputItem.OnDownUIItem -= TouchBegan;
            inputItem.OnReleaseUIItem -= TouchEnded;
        }
    }

	private void Start()
	{
	}

	private void Update()
    {
        float moveDiffX = 0f;
        float moveDiffY = 0f;

        if (touchDown)
        {
            wasTouchDown = true;
            
            Vector2 newTouchLoc = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Delta since the previous frame; on the first frame it is the delta since the press,
            // because TouchBegan stores the starting location.
            Vector2 moveDiff = newTouchLoc - touchLocation;
            
            if (!ScrollY)
            {
                moveDiff.y = 0;
            }
            
            if (!ScrollX)
            {
                moveDiff.x = 0;
            }

            // Only accumulates time; the location passed in is not used.
            MarkVelocity(newTouchLoc);

            touchLocation = newTouchLoc;

            moveDiffX = moveDiff.x;
            moveDiffY = moveDiff.y; 
        }
        else if(wasTouchDown)
        {
            wasTouchDown = false;
        }

        //Move the Content Container
        if (moveDiffX != 0f || moveDiffY != 0f)
        {
            // Inversion applies after the disabled axes have already been zeroed.
            if (InvertX) moveDiffX = -moveDiffX;
            if (InvertY) moveDiffY = -moveDiffY;

            Vector2 newPos = content.transform.localPosition + new Vector3(moveDiffX, moveDiffY);

            if (content.UseBounds)
            {
                // Lets the content slide until its edge meets this renderer's edge. Example: a
                // view x extent of 5 and a content x extent of 20 give minX 15 and maxX -15, and
                // Min/Max reorder them into the range -15 to 15. Content narrower than the view
                // gets a range that keeps it inside.
                float minX = -this.GetComponent<Renderer>().bounds.extents.x + content.bounds.extents.x;
                float maxX = this.GetComponent<Renderer>().bounds.extents.x - content.bounds.extents.x;

                float min = Mathf.Min(minX, maxX);
                float max = Mathf.Max(minX, maxX);

                newPos.x = Mathf.Clamp(newPos.x, min, max);

                float minY = -this.GetComponent<Renderer>().bounds.extents.y + content.bounds.extents.y;
                float maxY = this.GetComponent<Renderer>().bounds.extents.y - content.bounds.extents.y;

                newPos.y = Mathf.Clamp(newPos.y, Mathf.Min(minY, maxY), Mathf.Max(minY, maxY));
            }
            else
            {
                // Without bounds, the content's own MinX, MaxX, MinY and MaxY fields limit the
                // position.
                newPos.x = Mathf.Clamp(newPos.x, content.MinX, content.MaxX);
                newPos.y = Mathf.Clamp(newPos.y, content.MinY, content.MaxY);
            }

            // Writes the clamped x and y back as the content's local position.
            content.transform.SetLocalPosition2D(newPos);
        }
    }

    void MarkVelocity(Vector2 location)
    {
        curVelSampleTime += Time.deltaTime;
    }

    private void TouchBegan(tk2dUIItem item)
    {
        // Events for any item other than inputItem are ignored.
        if (item != inputItem)
        {
            return;
        }
        
        touchDown = true;
        // Starting point for the first delta that Update computes.
        touchLocation = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    private void TouchEnded(tk2dUIItem item)
    {
        if (item != inputItem)
        {
            return;
        }

        touchDown = false;
    }

    private void ElementClicked(tk2dUIItem item)
    {
        // Raises OnElementClicked only when something is subscribed.
        if (OnElementClicked != null)
        {
            OnElementClicked(item);
        }
    }
}

/*
 * Drags a horizontal strip of pages that are made from a prefab and spaced `pageSize` apart in
 * local x. On press it hooks the UI manager's per-input update so the strip follows the touch at a
 * fixed grab offset. On release it unhooks and tweens local x to an anchor clamped between
 * -maxAnchorX and minAnchorX, then derives `currentPage` from that anchor. OnEnable captures
 * minAnchorX from the current local x, and OnDisable unhooks, kills the tween and snaps back to
 * it. GetPage creates pages on demand and turns on arrow buttons that link neighbouring pages.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class DragPage : tk2dUIBaseItemControl 
{
	#region properties

    [HideInInspector]public tk2dUIManager uiManager;

	[SerializeField] private GameObject pagePrefab = null;
	/// <summary>
	/// When set, touch movement leaves the position unchanged and UpdatePage returns before
	/// tweening.
	/// </summary>
	[SerializeField]private bool LockScroll;

	/// <summary>
	/// Used both as the local x spacing between pages and as the divisor that turns an anchor into
	/// a page index.
	/// </summary>
	[SerializeField]private float pageSize = 400.0f; // In pixels
	
	private int currentPage = 0;
    // page prefabs
	private List<GameObject> pageList = new List<GameObject>();
	
    [SerializeField] private GoEaseType easeType;
    
    private GoTween tween;

    private float lastDeltaX;
	
	/// <summary>
	/// Overwritten in OnEnable with the strip's local x, which OnDisable and Reset then restore.
	/// </summary>
	private float minAnchorX = 0.0f; // The min X this should be anchored to on the screen
	/// <summary>
	/// Built from Camera.main, not the UI camera. cameraH is world units per pixel and cameraW is
	/// screen width in world units. With size 5, 1000 by 1600 pixels, three pages and minAnchorX 0,
	/// this gives 0.01, 16 and 1184. The Max keeps -maxAnchorX at or below minAnchorX, so the clamp
	/// range is never inverted.
	/// </summary>
	private float maxAnchorX
    {
		get
        {
			float cameraH = 2 * Camera.main.orthographicSize / Camera.main.pixelHeight;
			float cameraW = Camera.main.pixelWidth * cameraH;
			return Mathf.Max( (pageList.Count * pageSize) - cameraW - minAnchorX, -minAnchorX );
		}
	}
	
	/// <summary>
	/// Gap between the strip and the touch point at press time, added back while dragging so the
	/// strip does not jump under the finger.
	/// </summary>
	private Vector3 offset = Vector3.zero;
    /// <summary>
    /// Records whether UpdateBtnPosition is subscribed, so it is added once and removed only if
    /// added.
    /// </summary>
    private bool isBtnActive = false;


    /// <summary>
    /// Receives the world-space movement for a frame, raised only when the strip actually moved.
    /// </summary>
    public event Action<Vector3> OnDrag;

	#endregion
    #region public methods

    // Get the current shown page
    public GameObject GetPage()
    {
        return GetPage( currentPage );
    }

    // Get a page by index. Will add pages if they don't already exist
    public GameObject GetPage(int page)
    {
        // Grows the list one page at a time until the index exists, so asking for page 3 on an
        // empty strip creates pages 0 to 3.
        while ( page >= pageList.Count ) { AddPage(); }
        return pageList[page];
    }

    // Reset all the characters
    public void Reset()
    {
        foreach ( GameObject page in pageList ) {
            Destroy( page );
        }
        // A fresh list, while the old page objects are destroyed by the loop above.
        pageList = new List<GameObject>();
        offset = Vector3.zero;
        currentPage = 0;
        if ( tween != null ) {
            tween.destroy();
            tween = null;
        }
        // Goes back to the first page's anchor, matching currentPage 0.
        transform.localPosition = new Vector3( minAnchorX, transform.localPosition.y, transform.localPosition.z );
    }

    #endregion
    #region private methods

    private void AddPage()
    {
        if ( pagePrefab != null )
        {
            GameObject charPage = GameObject.Instantiate( pagePrefab ) as GameObject;
            charPage.transform.SetParent( transform, false );
            // Pages sit at multiples of pageSize from the strip's origin, e.g. the third page at
            // 800.
            float pageX = pageList.Count * pageSize;
	        charPage.transform.localPosition = new Vector3( pageX, charPage.transform.localPosition.y, charPage.transform.localPosition.z );

            // Add left/right arrows to each page
            if ( pageList.Count > 0 ) {
                GameObject lastPage = pageList.Last();
                Transform rightPage = lastPage.transform.Find("RightButton");
                if ( rightPage != null )
                {
                    rightPage.gameObject.SetActive(true);
                    rightPage.gameObject.GetComponent<DragArrow>().page = this;
                }
                Transform leftPage = charPage.transform.Find("LeftButton");
                if ( leftPage != null )
                {
                    leftPage.gameObject.SetActive(true);
                    leftPage.gameObject.GetComponent<DragArrow>().page = this;
                }
            }
            pageList.Add( charPage );
        }
    }

    #endregion
    #region event handlers

    private void OnEnable()
    {
        // Require uiItem
        if (uiItem != null) {
            uiItem.OnDown += ButtonDown;
            uiItem.OnRelease += ButtonRelease;
        } else {
            Debug.LogError("DragPage: UI item is required");
        }
        // Read on each enable, which stays consistent because OnDisable restores x to this value.
        minAnchorX = transform.localPosition.x;
    }
    private void OnDisable()
    {
        if (uiItem != null) {
            uiItem.OnDown -= ButtonDown;
            uiItem.OnRelease -= ButtonRelease;
        }
        // Cleanup
        if ( isBtnActive ) {
            // The unsubscribe only runs when a manager already exists.
            if ( tk2dUIManager.Instance__NoCreate != null )
            {
                tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
            }
            isBtnActive = false;
        }
        // Cleanup
        if ( tween != null ) {
            tween.destroy();
            tween = null;
        }
        // Leaves the strip on the first page so the next enable reads the same minAnchorX.
        transform.localPosition = new Vector3( minAnchorX, transform.localPosition.y, transform.localPosition.z );
        currentPage = 0;
    }


    /// <summary>
    /// The world x change for this frame is kept as lastDeltaX, which ButtonRelease uses as a
    /// flick.
    /// </summary>
    private void UpdateBtnPosition() {
        Vector3 originalPos = transform.position;

		// Save off the new position
		transform.position = CalculateNewPos();

		// Save off the velocity
		Vector3 velocity = transform.position - originalPos;
        // Holds the change from the last input update only, not an average over the drag.
        lastDeltaX = velocity.x;

        if ( OnDrag != null && ( transform.position != originalPos ) )
        {
            OnDrag(velocity);
        }
    }

    /// <summary>
    /// Maps the touch to world space at the strip's depth, keeps the strip's own y and z so only x
    /// follows the finger, then adds the grab offset.
    /// </summary>
    private Vector3 CalculateNewPos() {
        if ( LockScroll )
        {
            return transform.position;
        }

        // Calculate a new position. Basically where the mouse is clicked
        Vector2 position = uiItem.Touch.position;
        Camera cam = tk2dUIManager.Instance.GetUICameraForControl(this.gameObject);
        Vector3 newPosition =
			cam.ScreenToWorldPoint(
                new Vector3(position.x, position.y, transform.position.z - cam.transform.position.z ));
        newPosition.y = this.transform.position.y;
        newPosition.z = this.transform.position.z;
            
        // Offset the position by the offset
        newPosition += this.offset;
        return newPosition;
    }

    /// <summary>
    /// The offset is zeroed first so CalculateNewPos returns the raw touch point. With the strip at
    /// x 2 and the touch at x 5, the offset becomes -3.
    /// </summary>
    public void ButtonDown()
    {
        if ( !isBtnActive ) {
            tk2dUIManager.Instance.OnInputUpdate += UpdateBtnPosition;
        }

        isBtnActive = true;
        // Stop the tween if we were tweening
        if ( tween != null ) {
            tween.destroy();
            tween = null;
        }

        // Apply offset
        offset = Vector3.zero;
        Vector3 position = CalculateNewPos();
        offset = this.transform.position - position;
    }

    /// <summary>
    /// Decides where the strip settles after a drag.
    /// </summary>
    public void ButtonRelease()
    {
        if ( isBtnActive ) {
            tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
        }
        isBtnActive = false;

        float pos = transform.localPosition.x;
        
        // Past either end it snaps to that end. Inside the range it carries on by the last frame's
        // movement and is clamped, so at -300 with lastDeltaX -20 it settles at -320. lastDeltaX
        // is a world delta added to a local x.
        if ( pos < -maxAnchorX ) { // The page is dragged from far right to far left
            UpdatePage( -maxAnchorX );
        } else if ( pos > minAnchorX ) { // The page is dragged from far left to far right
            UpdatePage( minAnchorX );
        } else {
            float velocity = lastDeltaX;

            UpdatePage( Mathf.Clamp(pos + ( velocity ), -maxAnchorX, minAnchorX ) );
        }
    }

    /// <summary>
    /// Any running tween is destroyed before a new one starts, so only one ever drives the
    /// position.
    /// </summary>
    private void UpdatePage(float anchor) {
        if ( LockScroll )
        {
            return;
        }

        // Kill the tween to re-add it.. love this method, it just works
        if ( tween != null ) {
            tween.destroy();
            tween = null;
        }

        GoTweenConfig config = new GoTweenConfig()
            .localPosition(new Vector3(anchor, transform.localPosition.y, transform.localPosition.z), false);
        config.easeType = easeType;
        tween = Go.to(transform, 0.15f, config );
        // Counts pages from the first anchor, e.g. minAnchorX 0, anchor -520 and pageSize 400 give
        // 1.3, which rounds to page 1.
        currentPage = Mathf.RoundToInt( ( minAnchorX - anchor ) / pageSize );
    }

    #endregion
}

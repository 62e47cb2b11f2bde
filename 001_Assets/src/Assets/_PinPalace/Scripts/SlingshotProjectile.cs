using System.Collections;
using UnityEngine;

/// <summary>
///     A Projectile controls the dragging, support scale and collisions where necessary during a throw: an action that will 
///     launch the Projectile forward between the Pins of a bowling alley.
/// </summary>
[RequireComponent (typeof(TrackObjectVertically), typeof(AudioSource))]
public class SlingshotProjectile : MonoBehaviour 
{
    public delegate void Launched();

    public enum TrackerControl
    {
        MATCH_TARGET_POSITION,
        DO_NOTHING
    }

    [SerializeField] private Slingshot Launcher;                    // Reference to the right Slingshot to have the Projectile attached to
    [SerializeField] private float LauncherOffset;                  // Position offset from the Launcher
    [SerializeField] private RectTransform DragBoundingBox;        // Bounds of the draggable area.
    
    private bool CanLaunch;                 // Status determining if a Slingshot can be launched
    private bool IsLaunched;                // Status determining if the Slingshot has already been launched since being reloaded
    private TrackObjectVertically Tracker;
    private AudioSource SlidingSound;

    private float xMin;
    private float xMax;
    private float yMin;
    private float yMax;

    // An event handler invoked when the Launcher performs a Launch.
    public event Launched OnLaunched;

    private Vector3 LastMouseScreenPosition;         // The last screen position of the mouse during a drag

    private IEnumerator ForceBeingInPouch;           // Coroutine method to force the Projectile component to be in the Launcher pouch

    private void Awake() 
    {
        Tracker = GetComponent<TrackObjectVertically>();
        SlidingSound = GetComponent<AudioSource>();

        Rect box = DragBoundingBox.rect;
        Vector3 boxCenter = DragBoundingBox.position;

        xMin = boxCenter.x - box.width / 2;
        xMax = boxCenter.x + box.width / 2;
        yMin = boxCenter.y - box.height / 2;
        yMax = boxCenter.y + box.height / 2;

        ForceBeingInPouch = this.StickToLauncher();
    }

    private void OnEnable() 
    {
        IsLaunched = true;
        transform.rotation = Quaternion.identity;

        this.Reposition();

        StartCoroutine(ForceBeingInPouch);
    }

    ///<summary>Stops keeping the Projectile in the Launcher's pouch while disabled.</summary>
    private void OnDisable() 
    {
        StopCoroutine(ForceBeingInPouch);
    }

    ///<summary>Detects when the mouse has gone down over the Projectile.</summary>
    private void OnMouseDown() 
    {
        // Keep track of the mouse's screen position           
        LastMouseScreenPosition = Input.mousePosition;
        
        // Disable the banding effect of the Slingshot so that the Projectile
        // can be moved to its original position.
        Launcher.DisableBandPhysics();

        if (!IsLaunched)
            Tracker.StartTracking();
    }

    ///<summary>Adjusts the Slingshot to correspond to the drag of the Projectile.</summary>
    private void OnMouseDrag() 
    {            
        // Abort if already launched
        if (IsLaunched)
            return;

        // Find the change in position
        Vector3 mousePos = Input.mousePosition;
        Vector3 positionDiff = mousePos - LastMouseScreenPosition;
        LastMouseScreenPosition = mousePos;

        // Update the Slingshot based upon the calculated distance
        Vector3 slingPos = Launcher.transform.position;

        slingPos.x = Mathf.Clamp(slingPos.x + positionDiff.x, xMin, xMax);
        slingPos.y = Mathf.Clamp(slingPos.y + positionDiff.y, yMin, yMax);
        Launcher.transform.position = slingPos;
    }

    ///<summary>Determines if a drag motion has ended and if a launch action should occur.</summary>
    private void OnMouseUp() 
    {
        // Abort if already launched
        if (IsLaunched)
            return;

        // Enable the banding effect of the Slingshot before launching
        Launcher.EnableBandPhysics();

        // Launch if the Slingshot pos has been dragged to the bottom area, 
        // otherwise restore the previous position
        if (!CanLaunch)
            Tracker.StopTracking();
        else 
        {
            CanLaunch = false;
            StopCoroutine(ForceBeingInPouch);

            Launcher.Launch();
            SlidingSound.Play();
            IsLaunched = true;

            if (OnLaunched != null)
                OnLaunched();
        }
    }

    ///<summary>Event handler for stopping the slide sound after there's a collision.</summary>
    private void OnCollisionEnter2D(Collision2D coll) 
    {
        SlidingSound.Stop();
    }

    ///<summary>Determines if the Slingshot is at an appropriate launch trigger area.</summary>
    private void OnTriggerEnter2D(Collider2D other) 
    {
        this.CanLaunch = true;
        
    }

    ///<summary>Determines if the Slingshot ball has moved past the edge of the launch trigger area.</summary>
    private void OnTriggerExit2D(Collider2D other) 
    {
        this.CanLaunch = transform.position.y.CompareTo(other.transform.position.y) <= 0;
    }

    ///<summary>Reloads this Projectile, resetting the pins and allowing for more dragging to be performed.</summary>
    public void Reload(TrackerControl tc) 
    {
        IsLaunched = false;

        Tracker.StopTracking();

        if (tc == TrackerControl.MATCH_TARGET_POSITION) 
        {
            this.Reposition();
            Tracker.MatchTargetPosition();
        }

        StartCoroutine(ForceBeingInPouch);

        Launcher.Reset();
    }

    ///<summary>Coroutine method responsible for forcing the Projectile to remain in the Launcher's pouch.</summary>
    private IEnumerator StickToLauncher() 
    {
        while (true) 
        {
            this.Reposition();
            yield return null;
        }
    }

    ///<summary>Orients this Projectile to the Slingshot position.</summary>
    private void Reposition() 
    {
        Vector3 targetPos = Launcher.transform.position;
        targetPos.y -= LauncherOffset;

        transform.position = targetPos;
        transform.rotation = Quaternion.identity;
    }
}

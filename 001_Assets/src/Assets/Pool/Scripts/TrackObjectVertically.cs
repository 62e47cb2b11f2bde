using System.Collections;
using UnityEngine;
using CallaZa;

/// <summary>
///     Handles the vertical movement of a target GameObject to a specified range.
/// </summary>
public class TrackObjectVertically : MonoBehaviour 
{
    [SerializeField] private Transform Tracker;                         // Target object to track vertically
    [SerializeField] private Transform LowerTrackingBound;              // Lowest point the Tracker can track to
    [SerializeField] private Transform UpperTrackingBound;              // Highest point the Tracker can track to
    [SerializeField] private float VerticalOffsetFromTracker;           // Offset from the target object to keep the tracker at
    [SerializeField] private float TrackingSpeed;                       // Speed the Tracker should track to the Targets
    [SerializeField] private float TrackingOffset;                      // Offsets for tracking calculations

    private float ClampLow;                                 // Absolute lowest tracking bound
    private float ClampHigh;                                // Absolute highest tracking bound
    private IEnumerator Tracking = Coroutines.NoOp();       // Tracking enumerator    

    private void Awake() 
    {
        // Cache the tracking bound positions
        ClampLow = LowerTrackingBound.position.y;
        ClampHigh = UpperTrackingBound.position.y;
    }

    private void OnDisable() 
    {
        this.StopTracking();
    }

    ///<summary>Begins a tracking process.</summary>
    public void StartTracking() 
    {
        this.StopTracking();
        StartCoroutine( Tracking = TrackObject() );
    }

    ///<summary>Ends any tracking process active and relevant to this object.</summary>
    public void StopTracking() 
    {
        StopCoroutine(Tracking);
    }

    ///<summary>Instantly moves the Tracker to the desired position from the target.</summary>
    public void MatchTargetPosition() 
    {
        float goalY;
        goalY = transform.position.y + VerticalOffsetFromTracker;
        goalY = Mathf.Clamp(goalY, ClampLow, ClampHigh);

        Tracker.SetPosY(goalY);
    }

    ///<summary>
    ///     Enumerator that tracks a target position and determines 
    ///     if the Tracker should move to that target position.
    ///</summary>
    private IEnumerator TrackObject() 
    {
        while (true) 
        {
            float goalY;

            // Measure the required (goal) position of the tracking component
            goalY = transform.position.y + VerticalOffsetFromTracker;

            // Measure the distance between the positions, and use a leeway offset to see
            // if they have become different enough for tracking to be performed.
            Vector3 pos = Tracker.position;
            if (Mathf.Abs(goalY - pos.y) > TrackingOffset) 
            {
                // Enter tracking to move the tracking component to the appropriate position
                yield return MoveToDestination();
            }                   
            yield return null;
        }
    }

    ///<summary>
    ///     Enumerator that gradually moves the Tracker object to the desired position.
    ///</summary>
    private IEnumerator MoveToDestination() 
    {
        while (true) 
        {
            float goalY;

            // Measure the required (goal) position of the tracking component
            goalY = transform.position.y + VerticalOffsetFromTracker;
            goalY = Mathf.Clamp(goalY, ClampLow, ClampHigh);

            // Measure the distance between the positions
            Vector3 pos = Tracker.position;
            float diff = goalY - pos.y;

            if (Mathf.Abs(diff) < 0.1) 
            {
                // The position Tracker should be in, so leave
                yield break;
            }

            pos.y += diff * TrackingSpeed;
            Tracker.position = pos;
            yield return null;
        }
    }
}

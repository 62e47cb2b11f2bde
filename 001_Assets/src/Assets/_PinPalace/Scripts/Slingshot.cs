using System;
using UnityEngine;

// A Slingshot controls the scalability of the powers of its attached SpringJoint2Ds, 
// simulating a "elastic" effect on the movement of the attached bands.
[RequireComponent (typeof(Collider2D), typeof(SpringJoint2D))]
public class Slingshot : MonoBehaviour
{
    public delegate void SlingshotLaunched();       // Delegate for the Slingshot launch event

    [SerializeField] private LineRenderer LeftBand;     // Reference to the left elastic band
    [SerializeField] private LineRenderer RightBand;    // Reference to the right elastic band
    [SerializeField] private float LaunchPower = 0.6f;  // The power scale used for a full launch
    [SerializeField] private int BandSortingOrder;      // Sorting order to set the elastic band to

    // An event handler invoked when the Launch() is called.
    public event SlingshotLaunched OnSlingshotLaunched;

    private SpringJoint2D[] Bands;      // SpringJoint2Ds that are attached to the Slingshot
    private float[] OriginalPowers;     // Stored original power for the attached SpringJoint2D components

    private void Awake()
    {
        // Cache attached SpringJoint2Ds, the original values for their
        // support scale, and the LineRenderers that represent the elastic
        // band.
        Bands = GetComponents<SpringJoint2D>();
        OriginalPowers = Array.ConvertAll(Bands, b => b.frequency);

        LeftBand.SetPosition(0, LeftBand.transform.position);
        RightBand.SetPosition(0, RightBand.transform.position);

        LeftBand.sortingOrder = BandSortingOrder;
        RightBand.sortingOrder = BandSortingOrder;
    }

    ///<summary>Disables the SpringJoint2Ds of this Slingshot.</summary>
    public void DisableBandPhysics()
    {
        Array.ForEach(Bands, b => b.enabled = false);
        GetComponent<Rigidbody2D>().isKinematic = true;
    }

    ///<summary>Enables the SpringJoint2Ds of this Slingshot.</summary>
    public void EnableBandPhysics()
    {
        GetComponent<Rigidbody2D>().isKinematic = false;
        Array.ForEach(Bands, b => b.enabled = true);
    }

    ///<summary>Launches this Slingshot, gaining power from the current supported scale.</summary>
    public void Launch()
    {
        Array.ForEach(Bands, b => b.frequency = LaunchPower);

        if (OnSlingshotLaunched != null)
            OnSlingshotLaunched();
    }

    ///<summary>Resets this Slingshot, restoring it to its unloaded state.</summary>
    public void Reset()
    {
        if (Bands == null)
            return;

        for (int i = 0; i < Bands.Length; i++)
            Bands[i].frequency = OriginalPowers[i];
    }

    private void Update()
    {
        // Update the LineRenderer endpoints to reflect the current position
        // of the Slingshot.
        Vector3 pos = transform.position;
        LeftBand.SetPosition(1, pos);
        RightBand.SetPosition(1, pos);
    }
}

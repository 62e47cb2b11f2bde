/*
 * Moves a flipper that the wheel's pegs push aside and that then swings back to rest. Each frame a
 * caller passes the wheel's rotation and motion to CheckCollision, which narrows the wedges to the
 * three nearest that rotation and tests their pegs against the flipper. Update then either moves
 * the flipper opposite to the wheel's motion, playing the tick once per contact, or returns it
 * toward zero at m_fSnapBack degrees per second. AttatchToWedges must be called before
 * CheckCollision.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WheelFlipperMediator : MonoBehaviour 
{	
	private bool m_bCollisionSoundPlayed;
	[SerializeField] float m_fSnapBack = 90.0f;
    [SerializeField]tk2dSprite m_flipperSprite;
    [SerializeField]tk2dTextMesh DebugTextMesh;
	public AudioClip WheelTick;
    [SerializeField]GameObject m_rotationPoint;

    List<SpinWheelWedgeMediator> m_vWedges;
    /// <summary>
    /// The flipper's accumulated angle away from rest, which the snap-back brings to exactly 0.
    /// </summary>
    float m_fRotation;
    bool m_bSpinInProgress;
    bool m_bIsColliding;
    float m_fCollisionMotionThisFrame;
    PolygonCollider2D m_Collider;
    List<SpinWheelWedgeMediator> m_vWedgesForCollision;

    public bool SpinInProgress { get { return m_bSpinInProgress; } set { m_bSpinInProgress = value; } }

	// Use this for initialization
	void Start () 
    {
        m_vWedgesForCollision = new List<SpinWheelWedgeMediator>();
        m_Collider = m_flipperSprite.GetComponent<PolygonCollider2D>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        float degreesThisFrame = 0;

        if (m_bIsColliding && m_bSpinInProgress)
        {
            if (!m_bCollisionSoundPlayed)
            {
                SFXPlayer.Instance.PlayClip(WheelTick);
                m_bCollisionSoundPlayed = true;
            }

            m_fRotation += m_fCollisionMotionThisFrame;
            this.transform.RotateAround(m_rotationPoint.transform.position, new Vector3(0, 0, 1), m_fCollisionMotionThisFrame);
        }
        else
        {
            // Reset only when contact ends, so one continuous contact plays a single tick.
            m_bCollisionSoundPlayed = false;

            if (m_fRotation != 0)
            {
                degreesThisFrame = Time.deltaTime * m_fSnapBack;

                // For example, with rotation 5, deltaTime 0.02 and snap-back 90, the step is 1.8
                // and 3.2 is left. Once less than one step remains, the exact remainder is undone,
                // so the angle ends at 0.
                if (Mathf.Abs(m_fRotation) < degreesThisFrame)
                {
                    degreesThisFrame = -m_fRotation;
                    m_fRotation = 0;
                }
                else if (m_fRotation < 0)
                {
                    m_fRotation += degreesThisFrame;
                }
                else
                {
                    degreesThisFrame *= -1;
                    m_fRotation += degreesThisFrame;
                }

                this.transform.RotateAround(m_rotationPoint.transform.position, new Vector3(0, 0, 1), degreesThisFrame);
            }
        } 
	}

    public void CheckCollision(float curRotation, float motionThisFrame)
    {
        if (m_Collider != null)
        {
            UpdateWedgesForCollision(curRotation);

            foreach (SpinWheelWedgeMediator wedge in m_vWedgesForCollision)
            {
                foreach (tk2dSprite peg in wedge.vPegs)
                {
                    if (TestCollision(m_Collider, peg.GetComponent<CircleCollider2D>()))
                    {
                        // The first touching peg ends the search.
                        m_fCollisionMotionThisFrame = -motionThisFrame;
                        m_bIsColliding = true;
                        return;
                    }
                }
            }
        }

        m_fCollisionMotionThisFrame = 0;
        m_bIsColliding = false;
    }

    public void AttatchToWedges(List<SpinWheelWedgeMediator> wedges)
    {
        if (wedges != null)
        {
            // A null list is ignored and the earlier list is kept. The list is held by reference,
            // not copied.
            m_vWedges = wedges;
        }
    }

    private bool TestCollision(PolygonCollider2D flipper, CircleCollider2D peg)
    {
        // Tests against the flipper's bounding box rather than its polygon: a peg touches when its
        // center lies closer than its radius to that box.
        Vector3 closestPoint = flipper.bounds.ClosestPoint(peg.bounds.center);

        float distance = Vector3.Distance(closestPoint, peg.bounds.center);

        return distance < peg.radius;
    }

    private void UpdateWedgesForCollision(float curRotation)
    {
        // With fewer than five wedges, every wedge is tested.
        if (m_vWedges.Count < 5)
        {
            m_vWedgesForCollision = new List<SpinWheelWedgeMediator>(m_vWedges);
            return;
        }

        m_vWedgesForCollision.Clear();

        // Wedge 0 is centered on rotation 0, so the first bound is half its width. With eight 45°
        // wedges, rotation 10 picks wedges 7, 0 and 1. Rotation 50 passes the 67.5 bound at i = 1
        // and picks 0, 1 and 2. Rotation 340 passes no bound and falls through to 6, 7 and 0.
        float totalDegrees = m_vWedges[0].DegreesInWedge / 2.0f;

        if (curRotation < totalDegrees)
        {
            m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 1]);
            m_vWedgesForCollision.Add(m_vWedges[0]);
            m_vWedgesForCollision.Add(m_vWedges[1]);

            return;
        }

        for (int i = 1; i < m_vWedges.Count - 1; i++)
        {
            totalDegrees += m_vWedges[i].DegreesInWedge;

            if (curRotation < totalDegrees)
            {
                m_vWedgesForCollision.Add(m_vWedges[i-1]);
                m_vWedgesForCollision.Add(m_vWedges[i]);
                m_vWedgesForCollision.Add(m_vWedges[i+1]);

                return;
            }
        }

        m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 2]);
        m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 1]);
        m_vWedgesForCollision.Add(m_vWedges[0]);
    }
}

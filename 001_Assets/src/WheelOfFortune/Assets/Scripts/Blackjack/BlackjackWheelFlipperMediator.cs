using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flipper that turns with the wheel while it touches a peg, then springs back to its rest angle at
/// m_fSnapBack degrees per second.
/// </summary>
public class BlackjackWheelFlipperMediator : MonoBehaviour, IWheelFlipperMediator {
	[SerializeField]
	private tk2dSprite m_flipperSprite;
	[SerializeField]
	private GameObject m_rotationPoint;
	[SerializeField]
	private float m_fSnapBack = 90.0f;
	public AudioClip WheelTick;

	[SerializeField]
	private tk2dTextMesh DebugTextMesh;


	private List<BlackjackSpinWheelWedgeMediator> m_vWedges;
	private List<BlackjackSpinWheelWedgeMediator> m_vWedgesForCollision; // 3 segments around segment wedge is on
	private float m_fRotation;
	private bool m_bCollisionSoundPlayed;
	private bool m_bSpinInProgress;
	private bool m_bIsColliding;
	private float m_fCollisionMotionThisFrame;
	private PolygonCollider2D m_Collider;

	public bool SpinInProgress{
		get{
			return m_bSpinInProgress;
		}

		set{
			m_bSpinInProgress = value;
		}
	}
	
	public void SetSpinInProgress(bool value){
		m_bSpinInProgress = value;
	}

	void Start () {
		m_vWedgesForCollision = new List<BlackjackSpinWheelWedgeMediator>();
		m_Collider = m_flipperSprite.GetComponent<PolygonCollider2D>();
	}
	
	void Update () {
		float fMotionToRevert = 0.0f;
		// if colliding with peg, just move around hub to get same affect
		if (m_bIsColliding && m_bSpinInProgress){
			if (!m_bCollisionSoundPlayed){
				SFXPlayer.Instance.PlayClip(WheelTick);
				m_bCollisionSoundPlayed = true;
			}
			// m_fRotation holds the total deflection, so the snap-back undoes exactly that amount.
			m_fRotation += m_fCollisionMotionThisFrame;
			transform.RotateAround(m_rotationPoint.transform.position, new Vector3(0.0f, 0.0f, 1.0f), m_fCollisionMotionThisFrame);
		}
		else{
			m_bCollisionSoundPlayed = false;
			if (m_fRotation != 0.0f){
				fMotionToRevert = Time.deltaTime * m_fSnapBack;
				// The last step is clamped so the flipper lands on zero instead of overshooting.
				// With 0.5 degrees left and a 1.5 step, it turns by -0.5 and stops.
				if (Mathf.Abs(m_fRotation) < fMotionToRevert){
					fMotionToRevert = -m_fRotation;
					m_fRotation = 0.0f;
				}
				else{
					// The step always moves toward zero, whichever side the flipper was pushed to.
					if (m_fRotation < 0.0f){
						m_fRotation += fMotionToRevert;	
					}
					else{
						fMotionToRevert *= -1.0f;
						m_fRotation += fMotionToRevert;
					}
				}
				transform.RotateAround(m_rotationPoint.transform.position, new Vector3(0.0f, 0.0f, 1.0f), fMotionToRevert);
			}
		}
	}

	public void CheckCollision(float curRotation, float motionThisFrame){ // curRotation is rotation of wheel
		if (m_Collider != null){
			UpdateWedgesForCollision(curRotation);
			foreach (BlackjackSpinWheelWedgeMediator wedge in m_vWedgesForCollision)
			{
				foreach (tk2dSprite peg in wedge.vPegs){
					if (TestCollision(m_Collider, peg.GetComponent<CircleCollider2D>())){ 
						Debug.Log("hit");
						// Pushed by the wheel's motion this frame, with the opposite sign. Only
						// the first peg hit counts.
						m_fCollisionMotionThisFrame = -motionThisFrame;
						m_bIsColliding = true;
						return;
					}
				}
			}
		}

		// With no hit or no collider, this clears the contact, and Update starts the snap-back.
		m_fCollisionMotionThisFrame = 0.0f;
		m_bIsColliding = false;
	}

	/// <summary>
	/// A null list keeps the previous one. The list is stored by reference, so the animator's clear
	/// and refill on re-init is seen here.
	/// </summary>
	public void AttatchToWedges(List<BlackjackSpinWheelWedgeMediator> wedges){ // called from spin wheel animator after blackjack spin wheel has completed initialization
		if (wedges != null){
			m_vWedges = wedges;
		}
	}

	/// <summary>
	/// Uses the flipper's axis-aligned bounds rather than its polygon. A hit means the box comes
	/// within the peg radius of the peg center.
	/// </summary>
	private bool TestCollision(PolygonCollider2D flipper, CircleCollider2D peg){
		Vector3 PointInCollider = flipper.bounds.ClosestPoint( peg.bounds.center );
		float fDistToColliderPoint = Vector3.Distance(PointInCollider, peg.bounds.center );
		return (fDistToColliderPoint < peg.radius);
	}

	// uses the current wedges of the wheel to determine which 3 wedges are candidates for
	// collision with the wheel.
	// we need the candidate wedges, which means wedge(i - 1), wedge(i) and wedge(i + 1)
	// curRotation will exist in only one wedge, and its position will determine which wedges
	// past and present
	private void UpdateWedgesForCollision(float curRotation){
		// AttatchToWedges must have run first. With fewer than 5 wedges, every wedge is tested.
		if (m_vWedges.Count < 5){ // if we have less than 5, cant be fancy
			m_vWedgesForCollision = new List<BlackjackSpinWheelWedgeMediator>(m_vWedges);
			return;
		}

		m_vWedgesForCollision.Clear();

		// Wedge 0 is centered on zero, so its window ends at half its width. A 30 degree first
		// wedge ends at 15.
		float runningTotal = m_vWedges[0].DegreesInWedge / 2.0f;

		if (curRotation < runningTotal){ // last, first, second
			m_vWedgesForCollision.Add(m_vWedges[(m_vWedges.Count - 1)]);
			m_vWedgesForCollision.Add(m_vWedges[0]);
			m_vWedgesForCollision.Add(m_vWedges[1]);
			return;
		}

		// go through list
		for (int i = 1; i < (m_vWedges.Count - 1); i++){ // shouldnt be testing first or last, instances where negative
			runningTotal += m_vWedges[i].DegreesInWedge;
			if (curRotation < runningTotal){
				m_vWedgesForCollision.Add(m_vWedges[i - 1]);
				m_vWedgesForCollision.Add(m_vWedges[i]);
				m_vWedgesForCollision.Add(m_vWedges[i + 1]);	
				return;
			}
		}

		// the only case left is second to last, last, first
		m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 2]);
		m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 1]);
		m_vWedgesForCollision.Add(m_vWedges[0]);
	}

}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flipper that never moves. It ticks and shows the collision sprite once for each new peg it
/// touches.
/// </summary>
public class WheelNoMotionFlipperMediator : MonoBehaviour, IWheelFlipperMediator {
	[SerializeField]
	private tk2dSprite m_flipperSprite;
	[SerializeField]
	private GameObject m_collisionSprite;
	[SerializeField]
	private AudioClip WheelTick;

	private List<BlackjackSpinWheelWedgeMediator> m_vWedges;
	private List<BlackjackSpinWheelWedgeMediator> m_vWedgesForCollision; // 3 segments around segment wedge is on
	private PolygonCollider2D m_Collider;
	private bool m_bIsColliding;
	private bool m_bCollisionSoundPlayed;
	private bool m_bSpinInProgress;

	private GameObject lastPeg;
	private GameObject curPeg;

	public void SetSpinInProgress(bool value){
		m_bSpinInProgress = value;
	}

	void Start () {
		m_vWedgesForCollision = new List<BlackjackSpinWheelWedgeMediator>();
		m_Collider = m_flipperSprite.GetComponent<PolygonCollider2D>();
	}
	
	void Update () {
		// lastPeg is never cleared when contact ends. Touching the same peg again right after
		// gives no tick, while each following peg, being a different object, ticks once.
		if (m_bSpinInProgress && curPeg != null && (curPeg != lastPeg)){
			lastPeg = curPeg;
			SFXPlayer.Instance.PlayClip(WheelTick);
			m_bCollisionSoundPlayed = true;
			if (m_collisionSprite != null){
				m_collisionSprite.SetActive(true);
			}
		}
		else{
			// The collision sprite stays visible only for the frame the tick plays.
			if (m_collisionSprite != null){
				m_collisionSprite.SetActive(false);
			}
		}
	}

	public void CheckCollision(float curRotation, float motionThisFrame){ // curRotation is rotation of wheel

		if (m_Collider != null){
			UpdateWedgesForCollision(curRotation);
			foreach (BlackjackSpinWheelWedgeMediator wedge in m_vWedgesForCollision)
			{
				foreach (tk2dSprite peg in wedge.vPegs)
				{
					if (TestCollision(m_Collider, peg.GetComponent<CircleCollider2D>())){ 
						// The first hit in candidate order wins.
						curPeg = peg.gameObject;
						m_bIsColliding = true;
						return;
					}
				}
			}
		}
		curPeg = null;
		m_bIsColliding = false;
	}

	public void AttatchToWedges(List<BlackjackSpinWheelWedgeMediator> wedges){ // called from spin wheel animator after blackjack spin wheel has completed initialization
		if (wedges != null){
			m_vWedges = wedges;
		}
	}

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

		float runningTotal = m_vWedges[0].DegreesInWedge / 2.0f;

		if (curRotation < runningTotal){ // last, first, second
			m_vWedgesForCollision.Add(m_vWedges[(m_vWedges.Count - 1)]);
			m_vWedgesForCollision.Add(m_vWedges[0]);
			m_vWedgesForCollision.Add(m_vWedges[1]);
			return;
		}

		// go through list
		for (int i = 2; i < m_vWedges.Count; i++){
			runningTotal += m_vWedges[(i - 1)].DegreesInWedge;
			if (curRotation < runningTotal){
				m_vWedgesForCollision.Add(m_vWedges[(i - 2)]);
				m_vWedgesForCollision.Add(m_vWedges[(i - 1)]);
				m_vWedgesForCollision.Add(m_vWedges[(i)]);	
				return;
			}
		}

		// the only case left is second to last, last, first
		m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 2]);
		m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 1]);
		m_vWedgesForCollision.Add(m_vWedges[0]);
	}

}

/*
 * Builds the wheel's wedges from BlackjackWheelSpinModel and turns WheelHolder frame by frame
 * during a spin. Update rebuilds the wheel when the model's config is complete and no build has
 * run yet or ConfigSwitched is set, and the rebuild hands the wedge list to the flipper.
 * StartSpinAnimation queues WheelAnimation steps from the model's AnimationConfig. While a spin
 * runs, each frame plays the head of that queue, rotates the holder, marks the primary wedge and
 * asks the flipper to test for peg hits. The spin ends when the queue empties or after six
 * seconds, and SpinAnimationComplete stays true until Reset or the next StartSpinAnimation.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BlackjackWheelSpinAnimator : MonoBehaviour {
	private List<BlackjackSpinWheelWedgeMediator> m_vWedges;
	[SerializeField]
	private GameObject WedgePrefab;
	[SerializeField]
	private GameObject WheelHolder;
	[SerializeField]
	private GameObject FlipperPrefab;
	[SerializeField]
	private AudioClip WheelStopAudioClip;
	private IWheelFlipperMediator				m_Flipper;
	public Vector3 CenterPoint = Vector3.zero;
	private bool m_bInitComplete;
	private bool m_bSpinInProgress;
	private bool m_bSpinAnimationComplete;
	private BlackjackWheelSpinModel.BlackjackSpinResult m_spinResult;
	private List<WheelAnimation> m_vAnims;
	private float m_fSpinTime;

	public bool InitComplete{
		get{
			return m_bInitComplete;
		}
	}

	public bool SpinInProgress{
		get{
			return m_bSpinInProgress;
		}
	}

	public bool SpinAnimationComplete{
		get{
			return m_bSpinAnimationComplete;
		}
	}
	

	void Start () {
		m_vWedges = new List<BlackjackSpinWheelWedgeMediator>();
		m_vAnims = new List<WheelAnimation>();
	}
	
	void Update () {
		float fDeltaT = 0.0f;
		float fAmountToRotate = 0.0f;
		float fCurrentRotation = 0.0f;

		if (BlackjackWheelSpinModel.ConfigComplete){
			if ((!m_bInitComplete) || BlackjackWheelSpinModel.ConfigSwitched){
				InitWheelFromModel();
			}
		}
		// Animations get elapsed time in whole milliseconds, while the six-second cutoff counts
		// seconds. currentRotation is 360 minus the holder's z angle, so z = 90 gives 270.
		if (m_bSpinInProgress){
			fDeltaT = Time.deltaTime * 1000;
			m_fSpinTime += Time.deltaTime;
			fCurrentRotation = 360.0f - WheelHolder.transform.localRotation.eulerAngles.z;
			fAmountToRotate = AnimateSingleFrame((int)fDeltaT, fCurrentRotation);
			WheelHolder.transform.Rotate(new Vector3(0.0f, 0.0f, fAmountToRotate));
			UpdatePrimaryWedge(WheelHolder.transform.localRotation.eulerAngles.z);	// updating the primary wedge on rotation not 
																					// any function call, because potential for manually
																					// flipping wheel
			m_Flipper.CheckCollision(fCurrentRotation, fAmountToRotate);
		}
	}

	public void UpdatePrimaryWedge	// rotation of whole wheel. use this for collision detection for wedges
									// that just isnt seemless and gives support to full arbitrary length wedges
									// with out sacrificing accuracy on primary wedge
	(float wheelHolderRot)
	{
		if (m_vWedges == null){
			return;
		}

		foreach (BlackjackSpinWheelWedgeMediator wedge in m_vWedges)
		{
			// For a non-negative sum this maps the wedge angle into [180, 540), with 360 as the
			// pointer. For example, RotationAroundWheel 90 and holder 265 give (535 % 360) + 180 =
			// 355, which is primary for a 30-degree wedge because it lies between 345 and 375.
			float wedgeLerp = (wedge.RotationAroundWheel + wheelHolderRot + 180f) % 360f + 180f;
			// case 1 wedge bounds are payout 360 and wedgerot is between payout - dpiw/2 and payout + dpiw/2
			if(wedgeLerp > 360f - wedge.DegreesInWedge / 2.0f && wedgeLerp < 360f + wedge.DegreesInWedge / 2.0f)
			{
				wedge.SetPrimaryWedge(true);
			}
			else
			{
				wedge.SetPrimaryWedge(false);
			}
		}
	}

	public void StartSpinAnimation(BlackjackWheelSpinModel.BlackjackSpinResult result){
		m_spinResult = result;
		m_spinResult.SetFinalRotation(m_vWedges);
		m_vAnims.Clear();

		foreach (Dictionary<string, object> anim in BlackjackWheelSpinModel.WheelData.AnimationConfig)
		{
			// Entries the factory returns as null are dropped, so if no entry survives,
			// AnimateSingleFrame completes the spin on its first frame.
			WheelAnimation thisAnim = WheelAnimFactory.CreateAnim(anim, result);
			if (thisAnim != null){
				m_vAnims.Add(thisAnim);
			}
		}
		m_bSpinAnimationComplete = false;
		m_bSpinInProgress = true;
		m_fSpinTime = 0.0f;
		if (m_Flipper != null){
			m_Flipper.SetSpinInProgress(m_bSpinInProgress);
		}
	}

	public void Reset(){
		m_spinResult = null; // stop animation from playing
		m_bSpinAnimationComplete = false; // reset for next time
		m_bSpinInProgress = false;
		UpdatePrimaryWedge(WheelHolder.transform.localRotation.eulerAngles.z); // do this manually, so it updates to where the wheel is now
		if (m_Flipper != null){
			m_Flipper.SetSpinInProgress(m_bSpinInProgress);
		}
	}

	private void SpinComplete(){
		m_bSpinAnimationComplete = true;
		m_bSpinInProgress = false;
		if (m_Flipper != null){
			m_Flipper.SetSpinInProgress(m_bSpinInProgress);
		}
	}

	private void InitWheelFromModel(){
		// Wedges are detached and disabled before Destroy because Destroy only takes effect at the
		// end of the frame.
		foreach (BlackjackSpinWheelWedgeMediator wedge in m_vWedges)
		{
			wedge.transform.parent = null;
			wedge.StopAllCoroutines();
			wedge.enabled = false;
			Destroy(wedge.transform.gameObject);
		}
		m_vWedges.Clear();
		WheelHolder.transform.rotation = Quaternion.identity;

		CenterPoint = WheelHolder.transform.position;
		float degreesPerPeg = 360.0f / BlackjackWheelSpinModel.WheelData.NumSegments;
		float wedgeRunningTotalDegrees = 0.0f;
		foreach (var wedge in BlackjackWheelSpinModel.WheelData.Wedges)
		{
			GameObject wedgeObject = (GameObject)Instantiate(WedgePrefab);
			BlackjackSpinWheelWedgeMediator wedgeMediator = wedgeObject.GetComponent<BlackjackSpinWheelWedgeMediator>();
			if (wedgeMediator != null){
				wedgeObject.transform.SetParent(WheelHolder.transform, false);
				wedgeMediator.SetPegs((int)(wedge.SegmentCount), degreesPerPeg);
				wedgeMediator.ChangeSprites(wedge.BackgroundSpriteName, wedge.ChipAward.ToString(), CenterPoint);
				wedgeMediator.index = wedge.index;
				// Each wedge turns by the running total including its own span. With 24 segments
				// (15 degrees each) and wedges of 2 and 3 segments, they turn by 30 and 75
				// degrees.
				wedgeRunningTotalDegrees += degreesPerPeg * wedge.SegmentCount;
				wedgeMediator.RotateAround(CenterPoint, new Vector3(0.0f, 0.0f, 1.0f), wedgeRunningTotalDegrees);
				wedgeMediator.enabled = true;
				m_vWedges.Add(wedgeMediator);
			}
		}

		InitFlipper();

		BlackjackWheelSpinModel.ConfigSwitched = false;
		m_bInitComplete = true;
	}

	private void InitFlipper(){ // called at the end of wheel init from model, attatches flipper to the wedges
		// The flipper gets m_vWedges itself, not a copy, and later rebuilds clear and refill this
		// same list, so the flipper sees them too.
		m_Flipper = FlipperPrefab.GetComponent<IWheelFlipperMediator>();
		if (m_Flipper != null){
			m_Flipper.AttatchToWedges(m_vWedges);
		}
	}

	private float AnimateSingleFrame( int deltaT, float currentRotation) {
		float toRotate = 0.0f;
		// After six seconds the rest is done in one step. Rotating by currentRotation minus
		// FinalRotation makes the next frame's currentRotation equal FinalRotation, modulo 360.
		if (m_fSpinTime > 6.0f){
			SpinComplete();
			return currentRotation - m_spinResult.FinalRotation;
		}
		// Only the head of the queue runs each frame, and a finished step is removed so the next
		// one starts on the following frame.
		if (m_vAnims.Count > 0){
			toRotate = m_vAnims[0].Update(deltaT, currentRotation);
			if (m_vAnims[0].Complete()){
				PlayWheelStopAudio(m_vAnims[0]);
				m_vAnims.RemoveAt(0);
			}
		}
		else{
			SpinComplete();
		}
		return toRotate;
	}

	private void PlayWheelStopAudio(WheelAnimation anim){
		if (anim.PlayWheelStopAudio && WheelStopAudioClip != null){
			SFXPlayer.Instance.PlayClip(WheelStopAudioClip);
		}
	}
}

/*
 * Builds a prize wheel from DailySpinModel and animates its spins. Update rebuilds the wedges
 * whenever the config is complete and the wheel is either unbuilt or flagged as switched. While a
 * spin runs, Update rotates WheelHolder each frame by the amount from the front of an animation
 * queue and passes the rotation to the flipper. StartSpinAnimation fills that queue from the
 * model's animation config and the spin result. Animations run one after another, and the spin
 * ends on the first frame the queue is empty. SpinComplete, Reset and StartSpinAnimation keep the
 * flipper's SpinInProgress flag in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelSpinAnimator : MonoBehaviour 
{
	[SerializeField] private GameObject WedgePrefab;
	[SerializeField] private GameObject WheelHolder;
	[SerializeField] private GameObject FlipperPrefab;
	[SerializeField] private AudioClip WheelStopAudioClip;
	public Vector3 CenterPoint = Vector3.zero;

	private List<SpinWheelWedgeMediator> m_vWedges;
	private WheelFlipperMediator m_Flipper;
	private bool m_bInitComplete;
	private bool m_bSpinInProgress;
	private bool m_bSpinAnimationComplete;
	private DailySpinResult m_spinResult;

	//animation
	private List<WheelAnimation> m_vAnims;

	public bool InitComplete
	{
		get { return m_bInitComplete; }
	}

	public bool SpinInProgress
	{
		get { return m_bSpinInProgress; }
	}

	public bool SpinAnimationComplete
	{
		get { return m_bSpinAnimationComplete; }
	}

	// Use this for initialization
	void Start () 
	{
		// Both lists are created here, and StartSpinAnimation and InitWheelFromModel depend on
		// them.
		m_vWedges = new List<SpinWheelWedgeMediator>();
		m_vAnims = new List<WheelAnimation>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(DailySpinModel.ConfigComplete)
		{
			if(!m_bInitComplete || DailySpinModel.ConfigSwitched)
			{
				InitWheelFromModel();
			}
		}

		if( m_bSpinInProgress )
		{
			//animate spin
			int dt = (int)(Time.deltaTime*1000);

			// Rotation measured the other way round: z 90 gives 270, and z 0 gives 360.
			float rot = 360.0f-WheelHolder.transform.localRotation.eulerAngles.z;
			float addedRot = AnimateSingleFrame(dt, rot);
			WheelHolder.transform.Rotate(new Vector3(0, 0, addedRot));
			
			m_Flipper.CheckCollision(rot, addedRot);
		}
	}

	public void StartSpinAnimation(DailySpinResult result)
	{
		m_spinResult = result;
		// The final rotation comes from the current wedge list, so the wheel must already be
		// built.
		m_spinResult.SetFinalRotation(m_vWedges);
		m_vAnims.Clear();
		
		//populate animation list from config and result
		foreach(Dictionary<string,object> AnimConfig in DailySpinModel.WheelData.AnimationConfig)
		{
			WheelAnimation anim = WheelAnimFactory.CreateAnim(AnimConfig, result);
			// Config entries the factory turns into null are skipped.
			if(anim != null)
				m_vAnims.Add(anim);
		}
		
		m_bSpinAnimationComplete = false;
		m_bSpinInProgress = true;

		if(m_Flipper != null)
			m_Flipper.SpinInProgress = m_bSpinInProgress;
	}
	
	//reset back to starting condition (so we can replay spin without game restart
	public void Reset()
	{
		m_spinResult = null;
		m_bSpinAnimationComplete = false;
		m_bSpinInProgress = false;
		// Returns the wheel to angle 0 so the next spin starts from the same place.
		WheelHolder.transform.rotation = Quaternion.identity;

		if(m_Flipper != null)
			m_Flipper.SpinInProgress = m_bSpinInProgress;
	}

	void SpinComplete()
	{
		m_bSpinAnimationComplete = true;
		m_bSpinInProgress = false;
		
		//let flipper know wheel is done
		if(m_Flipper != null)
			m_Flipper.SpinInProgress = m_bSpinInProgress;
	}

	void InitWheelFromModel()
	{
		//destroy any existing
		foreach(SpinWheelWedgeMediator medOld in m_vWedges)
		{
			// Detaching takes the wedge out of WheelHolder at once, because Destroy only takes
			// effect later in the frame.
			medOld.transform.parent = null;  
			medOld.StopAllCoroutines();
			medOld.enabled = false;
			Destroy(medOld.transform.gameObject);
		}
		m_vWedges.Clear();

		//reset model matrix for center wheel and make sure it's centered
		WheelHolder.transform.rotation = Quaternion.identity;
		CenterPoint = WheelHolder.transform.position;

		// E.g. 12 segments give 30 degrees each.
		float SegmentAngle = 360.0f / DailySpinModel.WheelData.NumSegments;
		float angle = 0.0f;
		foreach(WedgeModel wm in DailySpinModel.WheelData.Wedges)
		{
			//create mediator
			GameObject g = Instantiate(WedgePrefab) as GameObject;
			SpinWheelWedgeMediator med = g.GetComponent<SpinWheelWedgeMediator>();
			if(med != null)
			{
				g.transform.parent = WheelHolder.transform;
				med.SetPegs((int)wm.SegmentCount, SegmentAngle);
				med.ChangeSprites(wm.BackgroundSpriteName, wm.TextSpriteName, CenterPoint);
				med.index = wm.index;
				// The angle grows before rotating, so a 2-segment wedge is turned to 60 and a
				// following 1-segment wedge to 90.
				angle += (SegmentAngle*wm.SegmentCount);
				med.RotateAround(CenterPoint, new Vector3(0, 0, 1), angle);
				med.enabled = true;
				m_vWedges.Add(med);

				//make sure wedges always at same depth offset
				g.transform.SetPosZ(-g.transform.localPosition.z);
			}
		}
		InitFlipper();
		// Clearing the flag stops Update from rebuilding again next frame.
		DailySpinModel.ConfigSwitched = false;
		m_bInitComplete = true;
	}

	//return amount of rotation animated//can be negative
	float AnimateSingleFrame(int deltaT, float currentRotation)
	{
		float outRot = 0.0f;
		if(m_vAnims.Count > 0)
		{
			//run through first animation until complete
			outRot = m_vAnims[0].Update(deltaT, currentRotation);
			// The stop sound plays as an animation finishes, before it leaves the queue.
			if(m_vAnims[0].Complete())
			{
				PlayWheelStopAudio(m_vAnims[0]);
				m_vAnims.RemoveAt(0);
			}
		}
		else
		{
			//no anims, done
			SpinComplete();
		}

		return outRot;
	}

	void PlayWheelStopAudio(WheelAnimation anim)
	{
		if(anim.PlayWheelStopAudio && WheelStopAudioClip != null)
		{
			SFXPlayer.Instance.PlayClip(WheelStopAudioClip);
		}
	}
	
	void InitFlipper()
	{
		// Takes the component from the FlipperPrefab object itself, without instantiating it.
		m_Flipper = FlipperPrefab.GetComponent<WheelFlipperMediator>();
		if(m_Flipper != null)
			m_Flipper.AttatchToWedges(m_vWedges);
	}
}

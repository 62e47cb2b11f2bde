using System;
using System.Linq;
using System.Timers;
using UnityEngine;


// This class manages the graphics and animations of the wheel and also hold the
// logic that initializes the model which determines the number and quality from
// the wheel's spins.
public class DailySpinManager : MonoBehaviour
{	
	[SerializeField] private WheelSpinAnimator wheelSpinAnimator;
	[SerializeField] private GameObject DailySpinBackground;
	[SerializeField] private tk2dTextMesh SpinAwardAmountText;
	[SerializeField] private tk2dTextMesh FriendBonusAmountText;
	[SerializeField] private tk2dTextMesh ReturnBonusAmountText;
	[SerializeField] private tk2dTextMesh TotalBonusAmountText;
	[SerializeField] private tk2dTextMesh TotalBonusAmountDropShadow;
	[SerializeField] private GameObject TapToSpinObject;

	public AudioClip WheelFanfare;

	private Animator m_animator;
	private DailySpinResult m_spinResult;
	
	private long m_lTotalSpinChipAward = 0;

	private double m_dSpinAwardPauseTime = 5000;
	private bool m_bSpinAwardPauseComplete = false;
	private System.Timers.Timer m_spinAwardPauseTimer;

	// If an FTUE is in progress it will set the DoFTUE flag so the daily spin
	// manager knows what config to load for the spin wheel.
	private static bool _bDoFTUE;

	private static DailySpinStates _state;
	private DailySpinStates m_state = DailySpinStates.WAITING_FOR_CONFIG;
	public enum DailySpinStates 
	{ 
		DO_FTUE, 
		WAITING_FOR_CONFIG,
		OFF, 
		WHEEL_MOVING_IN,
		WAITING_TO_SPIN,
		WHEEL_SPINNING,
		SHOW_SPIN_COMPLETE,
		SHOW_AWARD,
		RESETTING_WHEEL
	}

	// The daily spin manager polls for this flag to start the wheel spin
	// animation.
	private static bool _bRequestBeginSpin = false;

	// The 'BeginSpin' and 'EndSpin' methods separate the flag assign from the
	// callback method to facilitate future plans to support controlling the
	// timing of the payout by requiring a method call to indicate the spin
	// results had been processed.
	public static void RequestBeginSpin()
	{
		_bRequestBeginSpin = true;
	}
	
	// If another view has taken focus, for example if the user goes to the
	// store, the wheel will stay open for them to view its contents but the
	// SpinCompletionDialog will get stuck open. When this method is called, 
	// the spin complete dialog and the wheel will both close.
	private static bool _bEndDailySpinRequested = false;
	public static void RequestEndDailySpin()
	{
		_bEndDailySpinRequested = true;
	}

	public static bool DoFTUE
	{
		get { return _bDoFTUE; }
		set { _bDoFTUE = value; }
	}

	public static DailySpinStates SpinState
	{
		get {return _state;}
	}

	// 'PossibleDailySpinPending' is used by the daily login dialog to make sure
	// it doesn't pop up if the daily spin wheel might pop up.
	public static bool PossibleDailySpinPending()
	{
		return (DailySpinModel.NumDailySpinsAvailable > 0) || 
			!DailySpinModel.InitComplete;
	}

	// The daily spin manager is designed such that it could be summoned at any
	// time. It's not connected to the daily returns but could be in the future.
	// After the one-time intialization it keeps itself alive as a DontDestroyOnLoad
	// object and continues operation while not taking focus when not in use.
	void Awake ()
	{
		// The same instance then serves every scene, so its state has to be cleared through Reset
		// rather than by reloading a scene.
		DontDestroyOnLoad(this.gameObject);
	}

	void Start()
	{
		// This must run before Reset, which reads every parameter of the animator.
		m_animator = GetComponent<Animator>();
		Reset();
	}

	/// <summary>
	/// This runs after the Animator has applied this frame's values, so hiding the tap prompt here
	/// overrides any clip that shows it during the FTUE.
	/// </summary>
	void LateUpdate()
	{
		switch(m_state)
		{
			case DailySpinStates.WHEEL_MOVING_IN:
				if(TapToSpinObject != null && DoFTUE)
				{
					TapToSpinObject.SetActive(false);
				}
				break;
				
			case DailySpinStates.WAITING_TO_SPIN:
				if(TapToSpinObject != null && DoFTUE)
				{
					TapToSpinObject.SetActive(false);
				}
				break;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// This copies the state for the static SpinState getter before this frame's transitions,
		// so readers see the state from the previous frame.
		_state = m_state;

		SetAnimationParameter("FTUE", DoFTUE);

		switch(m_state)
		{
			case DailySpinStates.WAITING_FOR_CONFIG:
				if(DailySpinModel.ConfigComplete == true)
				{
					m_state = DailySpinStates.OFF;
				}
				break;
			
			case DailySpinStates.OFF:
				// The FTUE wheel takes priority and doesn't check AllowedToLaunchBigSpin. It also
				// sits further forward, at z -500 instead of -45.
				if(DoFTUE)
				{
					// Changing ConfigKey rebuilds the wheel model when the config is already
					// loaded.
					DailySpinModel.ConfigKey = DailySpinModel.CONFIG_KEY_FTUE;
					// Reset sets the state to OFF or WAITING_FOR_CONFIG, so MoveWheelOnScreen must
					// come after it to leave the state at WHEEL_MOVING_IN.
					Reset();
					transform.SetPosZ(-500);
					MoveWheelOnScreen();
				}
				else if(DailySpinModel.NumDailySpinsAvailable > 0 && AllowedToLaunchBigSpin())
				{
					DailySpinModel.ConfigKey = DailySpinModel.CONFIG_KEY_DEFAULT;
					transform.SetPosZ(-45);
					Reset();
					MoveWheelOnScreen();
				}
				else if(DailySpinModel.NumBoughtSpinsAvailable > 0 && AllowedToLaunchBigSpin())
				{
					DailySpinModel.ConfigKey = DailySpinModel.CONFIG_KEY_PURCHASED;
					transform.SetPosZ(-45);
					Reset();
					// This is set after Reset because Reset clears every bool parameter.
					SetAnimationParameter("BoughtNewSpin", true);
					MoveWheelOnScreen();
				}
				break;
			
			case DailySpinStates.WHEEL_MOVING_IN:
				// The state moves on only once layer 0 is playing the WheelSpinRest clip, which
				// means the move-in has finished.
				if(m_animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "WheelSpinRest")
				{
					m_state = DailySpinStates.WAITING_TO_SPIN;
				}
				break;
			
			case DailySpinStates.WAITING_TO_SPIN:
				if(_bRequestBeginSpin)
				{
					m_state = DailySpinStates.WHEEL_SPINNING;
					// The request is consumed here, so one request starts one spin. A request made
					// in another state stays set until this point or until Reset.
					_bRequestBeginSpin = false;
				}
				break;

			case DailySpinStates.WHEEL_SPINNING:
				if(wheelSpinAnimator.SpinAnimationComplete == true)
				{
					m_state = DailySpinStates.SHOW_SPIN_COMPLETE;
					SFXPlayer.Instance.PlayClip(WheelFanfare);
					SetAnimationParameter("wheelSpinComplete", true);
				}
				else if(ReadyToSpin() && !wheelSpinAnimator.SpinInProgress)
				{
					// The spin starts only when the config and the wheel animator are ready.
					// SpinInProgress keeps it from restarting every frame while it runs.
					BeginSpinAnimation();
				}
				break;

			case DailySpinStates.SHOW_SPIN_COMPLETE:
				if(m_spinResult != null)
				{
					// A normalizedTime of 1 or more means the current layer-0 state has played
					// through once.
					if(m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
					{
						SetAnimationParameter("wheelRespin", false);
						if(m_spinResult.RespinCount > 0)
						{
							// Respin leads back to BeginSpinAnimation, which replaces m_spinResult
							// with a fresh draw. The total and respin count that follow come from
							// that draw.
							m_spinResult.RespinCount--;
							Respin();
						}
						else
						{
							m_state = DailySpinStates.SHOW_AWARD;
							SetAnimationParameter("wheelSpinAward", true);
							// This is set at once, so SHOW_AWARD raises the award parameters on
							// its first frame.
							m_bSpinAwardPauseComplete = true;
						}
					}
				}
				else
				{
					Respin();
				}
				break;
				
			case DailySpinStates.SHOW_AWARD:
				if(m_bSpinAwardPauseComplete)
				{
					if (DoFTUE)
					{
						PersistentDataManager.SetFTUEState(FTUEManager.FTUEStates.BIG_SPIN_COMPLETE);
					}
					SetAnimationParameter("moveWheelOut", true);
					SetAnimationParameter("friendAward", true);
					SetAnimationParameter("returnAward", true);
					SetAnimationParameter("totalAward", true);
					// Clearing the flag means the award parameters are raised only once per visit.
					m_bSpinAwardPauseComplete = false;
				}

				if(_bEndDailySpinRequested)
				{
					if(DoFTUE)
					{
						DoFTUE = false;
						// ConfigKey is default by the time SpinComplete runs, so the FTUE spin is
						// counted against the daily spins.
						DailySpinModel.ConfigKey = DailySpinModel.CONFIG_KEY_DEFAULT;
						PersistentDataManager.SetFTUEState(FTUEManager.FTUEStates.LOGIN);
					}

					DailySpinModel.SpinComplete();
					SetAnimationParameter("awardComplete", true);
					m_state = DailySpinStates.OFF;
					_bEndDailySpinRequested = false;
				}
				break;
			
			case DailySpinStates.RESETTING_WHEEL:
				// The state waits here until a bought spin exists. Unlike OFF, it doesn't check
				// AllowedToLaunchBigSpin.
				if(DailySpinModel.NumBoughtSpinsAvailable > 0)
				{
					DailySpinModel.ConfigKey = DailySpinModel.CONFIG_KEY_PURCHASED;
					transform.SetPosZ(-45);

					// clear other triggers and bool params
					foreach(AnimatorControllerParameter param in m_animator.parameters)
					{
						if(param.type == AnimatorControllerParameterType.Bool)
						{
							m_animator.SetBool(param.name, false);
						}
					}
					// This is set after the loop above, because the loop clears every bool
					// parameter and would erase it.
					SetAnimationParameter("BoughtNewSpin", true);
					
					wheelSpinAnimator.Reset();
					m_lTotalSpinChipAward = 0;
					m_spinResult = null;
					m_bSpinAwardPauseComplete = false;
					_bRequestBeginSpin = false;
					_bEndDailySpinRequested = false;
					m_state = DailySpinStates.RESETTING_WHEEL;
					// MoveWheelOnScreen overwrites the state with WHEEL_MOVING_IN.
					MoveWheelOnScreen();
				}
				break;
		}
	}

	/// <summary>
	/// Reset returns the wheel to its idle start and picks OFF or WAITING_FOR_CONFIG based on
	/// config status. It discards any unpaid award, so pay it before calling this.
	/// </summary>
	public void Reset()
	{
		// clear other triggers and bool params
		foreach(AnimatorControllerParameter param in m_animator.parameters)
		{
			if(param.type == AnimatorControllerParameterType.Bool)
			{
				m_animator.SetBool(param.name, false);
			}
		}

		wheelSpinAnimator.Reset();
		m_lTotalSpinChipAward = 0;
		m_spinResult = null;
		m_bSpinAwardPauseComplete = false;
		_bRequestBeginSpin = false;
		_bEndDailySpinRequested = false;
		
		if(DailySpinModel.ConfigComplete)
		{
			m_state = DailySpinStates.OFF;
		}
		else
		{
			m_state = DailySpinStates.WAITING_FOR_CONFIG;
		}
		
		m_animator.Play("DailySpinStart");
	}

	// The spin wheel isn't supposed to pop up in the loading scene or while
	// the in-game store is showing.
	public bool AllowedToLaunchBigSpin()
	{
		// This relies on the order of the FTUE states: any state at or after LOGIN allows the
		// wheel.
		return SceneAllowed() && 
			PersistentObjects.Instance.GetIAPDialog().IsStoreShowing() == false &&
			PersistentDataManager.GetFTUEState() >= FTUEManager.FTUEStates.LOGIN;
	}

	public bool SceneAllowed()
	{
		return (UnityEngine.Application.loadedLevelName == Lobby.SCENE_NAME || UnityEngine.Application.loadedLevelName == LoadingScene.SCENE_NAME);
	}

	public void BeginSpin()
	{
		_bRequestBeginSpin = true;
	}

	public void EndDailySpin()
	{
		_bEndDailySpinRequested = true;
	}

	public void PurchaseDailySpin()
	{
		Debug.Log("DailySpinManager.PurchaseDailySpin()\nPurchase Additional Daily Spin button pressed.");
		StoreDialog.Instance.Purchase("com.valdefen.valdefencasino.special.bigspin", OnPurchaseComplete, null);
	}
	
	private void OnPurchaseComplete( Billing.Item item )
	{
		// SpinComplete reads the current ConfigKey, so the spin just played is charged to its own
		// counter before the bought spin is granted.
		DailySpinModel.SpinComplete();
		AnalyticsHelper.LogPurchase(item.id);
		Debug.Log("DailySpinManager.OnPurchaseComplete()\nAdditional spin purchase completed!");
		DailySpinModel.GrantPurchasedSpin();
		// This logs the key of the wheel just played, because the switch to the purchased key
		// happens later in RESETTING_WHEEL.
		AnalyticsHelper.BigSpinPurchased("BigSpin."+DailySpinModel.ConfigKey);
		SetAnimationParameter("BoughtNewSpin", true);
		
		// The finished spin is paid now, since RESETTING_WHEEL zeroes the stored total.
		PersistentDataManager.ModifyChipCount(m_lTotalSpinChipAward);
		// On the next Update, RESETTING_WHEEL finds the bought spin granted above and brings the
		// wheel back in.
		m_state = DailySpinStates.RESETTING_WHEEL;
	}

	public void AwardChips()
	{
		// This must run before Reset, which zeroes the total.
		PersistentDataManager.ModifyChipCount(m_lTotalSpinChipAward);
		Reset();
	}

	private void MoveWheelOnScreen()
	{
		m_state = DailySpinStates.WHEEL_MOVING_IN;
		SetAnimationParameter("moveWheelIn", true);
	}

	private void SetAnimationParameter( String parameterKey, bool parameterValue )
	{
		// Names the controller doesn't define as bools are skipped, so the same calls work with
		// controllers that lack some parameters.
		if( AnimatorHasBooleanParameter( m_animator, parameterKey ) )
		{
			m_animator.SetBool( parameterKey, parameterValue );
		}
	}

	private void BeginSpinAnimation()
	{
		if(wheelSpinAnimator != null)
		{
			SetAnimationParameter("wheelSpinning", true);	//to exit the wheel rest animation state
			m_animator.Play("WheelSpinning");
			// The result must be stored before StartSpinAnimation, which receives m_spinResult.
			SetSpinResult(DailySpinModel.GenerateSpinResult());
			wheelSpinAnimator.StartSpinAnimation(m_spinResult);
		}
	}

	private void SetSpinResult(DailySpinResult result)
	{
		m_spinResult = result;
		// here we calculate server-provided and return reward info
		long lFriendAmount = PersistentDataManager.GetFriendRewardChipAmount();
		long lReturnAmount = PersistentDataManager.GetDailyReturnRewardChipAmount();
		
		// For example, friend 1,000 + return 500 + wheel 2,000 = 3,500. N0 uses the current
		// culture's group separator.
		m_lTotalSpinChipAward = lFriendAmount + lReturnAmount + m_spinResult.WinAmount;
		
		FriendBonusAmountText.text = lFriendAmount.ToString("N0");
		FriendBonusAmountText.Commit();
		ReturnBonusAmountText.text = lReturnAmount.ToString("N0");
		ReturnBonusAmountText.Commit();
		SpinAwardAmountText.text = m_spinResult.WinAmount.ToString("N0");
		SpinAwardAmountText.Commit();
		TotalBonusAmountText.text = m_lTotalSpinChipAward.ToString("N0");
		TotalBonusAmountText.Commit();
		TotalBonusAmountDropShadow.text = m_lTotalSpinChipAward.ToString("N0");
		TotalBonusAmountDropShadow.Commit();
	}

	private void Respin()
	{
		SetAnimationParameter("wheelSpinComplete", false);
		SetAnimationParameter("wheelRespin", true);
		m_state = DailySpinStates.WHEEL_SPINNING;
		wheelSpinAnimator.Reset();
	}

	private bool ReadyToSpin()
	{
		return DailySpinModel.ConfigComplete &&
		((wheelSpinAnimator != null) && wheelSpinAnimator.InitComplete);
	}

	/// <summary>
	/// The timer raises Elapsed on a thread-pool thread. The callback only sets a flag, which
	/// Update reads on the main thread.
	/// </summary>
	private void StartSpinAwardPauseTimer()
	{
		if(m_spinAwardPauseTimer != null)
		{
			m_spinAwardPauseTimer.Stop();
			m_spinAwardPauseTimer.Dispose();
			m_spinAwardPauseTimer = null;
		}

		// This is a one-shot pause in milliseconds, where 5000 is 5 s.
		m_spinAwardPauseTimer = new System.Timers.Timer(m_dSpinAwardPauseTime);
		m_bSpinAwardPauseComplete = false;
		m_spinAwardPauseTimer.AutoReset = false;
		m_spinAwardPauseTimer.Elapsed += OnSpinAwardPauseTimerComplete;
		
		m_spinAwardPauseTimer.Start();
	}

	private void OnSpinAwardPauseTimerComplete(System.Object source, ElapsedEventArgs e)
	{
		m_bSpinAwardPauseComplete = true;
		m_spinAwardPauseTimer.Stop();
		m_spinAwardPauseTimer.Dispose();
		m_spinAwardPauseTimer = null;
	}
	
	/// <summary>
	/// This does a linear scan of the controller's parameters on every call.
	/// </summary>
	private static bool AnimatorHasBooleanParameter(Animator animator, string parameterKey)
	{
		foreach (AnimatorControllerParameter parameter in animator.parameters)
		{
			if (parameter.name == parameterKey && parameter.type == AnimatorControllerParameterType.Bool)
				return true;
		}
		return false;
	}



}

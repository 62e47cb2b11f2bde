/*
 * Runs the blackjack bonus wheel as a state machine over DailySpinManager.DailySpinStates,
 * advanced once per frame in Update, and leaves the spinning itself to BlackjackWheelSpinAnimator.
 * Callers bring the wheel on screen with ShowWheelFromControllerCall(true) and ask for a spin and
 * its end through static flags. The normal path runs WHEEL_MOVING_IN, WAITING_TO_SPIN,
 * WHEEL_SPINNING, SHOW_SPIN_COMPLETE, SHOW_AWARD and back to OFF. The result comes from
 * BlackjackWheelSpinModel.GenerateSpinResult once the animator is ready, and its WinAmount goes to
 * OnSpinCompleteEvent as the wheel moves off screen. Reset restores animator parameters, UI and
 * flags and chooses OFF or WAITING_FOR_CONFIG from the model.
 */
using UnityEngine;

namespace Casino_BlackJack {

	public class BlackjackWheelSpinManager : MonoBehaviour {

		public AudioClip WheelFanfare;
		public AudioClip WheelSpin;
		public AudioClip WheelStop;

		[SerializeField] private BlackjackWheelSpinAnimator wheelSpinAnimator;
		[SerializeField] private GameObject DailySpinBackground;

		[SerializeField] private float BlackjackGameZPosition = 500f;
		[SerializeField] private float WaitForHideSecondsAfterSpin = 2f; /// <remarks>Wait Before Fading Reward Popup.</remarks>

		[SerializeField] private TMPro.TextMeshPro TotalBonusAmountText;
		[SerializeField] private GameObject TotalBonusAmountObject;

		[SerializeField] private GameObject EndButton;

		[SerializeField] private GameObject TapToSpinObject;

		[SerializeField] public TextAsset wheelConfig;

		private Animator							m_animator;			// for animating skins in out and wheel flip

		private BlackjackWheelSpinModel.BlackjackSpinResult m_spinResult;

		private DailySpinManager.DailySpinStates	m_state = DailySpinManager.DailySpinStates.WAITING_FOR_CONFIG;

		public  OnSpinComplete						OnSpinCompleteEvent;
		private long								m_lTotalSpinChipAward;			// just a track
		private bool								m_bSpinAwardPauseComplete; 		// when timer is 5.0 seconds on showing the award
		private double								m_dSpinAwardPauseTime=5000.0;// dbl
		private System.Timers.Timer					m_spinAwardPauseTimer;

		/// <summary>
		/// These are static so any script can raise them without a reference. They are shared by
		/// every instance and cleared by Reset and by the state machine once used.
		/// </summary>
		private static bool _bRequestBeginSpin = false;
		private static bool _bEndBlackjackSpinRequested = false;

		/// <summary>
		/// This copy of m_state, exposed through SpinState, is taken at the start of each Update,
		/// so readers see the state before that frame's transition.
		/// </summary>
		private static DailySpinManager.DailySpinStates _state;

		public static void RequestBeginSpin()			{	_bRequestBeginSpin = true;      }
		public static void RequestEndSpin() 			{	_bEndBlackjackSpinRequested = true;   }
		public static DailySpinManager.DailySpinStates SpinState{get{return _state;}}

		public DailySpinManager.DailySpinStates WAITING_FOR_CONFIG {get; private set; }
		void OnEnable() {}
		void OnDisable(){}

		private void Awake() {
			// The manager survives scene loads, which is why the OFF state checks the scene name
			// every frame.
			DontDestroyOnLoad(this.gameObject);
		}

		private void Start() {
			m_animator = GetComponent<Animator>();
			Reset();
			BlackjackWheelSpinModel.ConfigKey	= wheelConfig.text;
		}

		/// <summary>
		/// This runs after each Update, so TapToSpinObject follows the state left by that frame's
		/// transition: hidden while moving in, shown while waiting to spin.
		/// </summary>
		private void LateUpdate() {
			switch (m_state) {
				case DailySpinManager.DailySpinStates.WHEEL_MOVING_IN:
					if (TapToSpinObject != null) {
						TapToSpinObject.SetActive(false); 
					}
					break;
				case DailySpinManager.DailySpinStates.WAITING_TO_SPIN:
					if (TapToSpinObject != null) {
						TapToSpinObject.SetActive(true);
					}
					break;
			}
		}


		void Update() {
			_state = m_state;	// synchronize manager state with model for other scripts to read

			switch (m_state){
				case DailySpinManager.DailySpinStates.WAITING_FOR_CONFIG:
					if (BlackjackWheelSpinModel.ConfigComplete){
						m_state = DailySpinManager.DailySpinStates.OFF;
					}
					break;
				case DailySpinManager.DailySpinStates.OFF:
					// Setting z to 0 keeps this branch idle on later frames, and Reset leaves the
					// state at OFF while the config is complete.
					if (AllowedToLaunchBigSpin() && transform.position.z != 0) {
						BlackjackWheelSpinModel.ConfigKey 	= wheelConfig.text;

						GameObjectExtensions.SetPosZ(transform, 0);
						Reset();
					}
					break;
				case DailySpinManager.DailySpinStates.WHEEL_MOVING_IN:
					// This state lasts one frame, so the fanfare plays once before the wheel waits
					// for a begin request.
					SFXPlayer.Instance.PlayClip(WheelFanfare);
					m_state = DailySpinManager.DailySpinStates.WAITING_TO_SPIN;
					break;
				case DailySpinManager.DailySpinStates.WAITING_TO_SPIN:
					if (_bRequestBeginSpin) {
						m_state = DailySpinManager.DailySpinStates.WHEEL_SPINNING;
						if (WheelSpin != null){
							SFXPlayer.Instance.PlayClip(WheelSpin);
						}
						_bRequestBeginSpin = false;
						TapToSpinObject.SetActive(false);
					}
					break;
				case DailySpinManager.DailySpinStates.WHEEL_SPINNING:
					if ( wheelSpinAnimator.SpinAnimationComplete ) {
						if (WheelStop != null){
							SFXPlayer.Instance.PlayClip(WheelStop);
						}
						m_state = DailySpinManager.DailySpinStates.SHOW_SPIN_COMPLETE;
					} else {
						// The animation starts only after the animator has built its wedges, and
						// not again while it spins. A finished spin leaves SpinInProgress false
						// but SpinAnimationComplete true, so the branch above is taken instead.
						if ( ReadyToSpin() && !wheelSpinAnimator.SpinInProgress ){
							BeginSpinAnimation();
						}
					}
					break;
				case DailySpinManager.DailySpinStates.SHOW_SPIN_COMPLETE:
					if (m_spinResult != null) {
						m_state = DailySpinManager.DailySpinStates.SHOW_AWARD;
						// Setting this directly lets SHOW_AWARD show the result on its next frame.
						m_bSpinAwardPauseComplete = true;
					} else {
						Respin();
					}
					break;
				case DailySpinManager.DailySpinStates.SHOW_AWARD:
					if (m_bSpinAwardPauseComplete) {
						ShowSpinResult();
						m_bSpinAwardPauseComplete = false;
					}
					// EndSpin, which ShowSpinResult schedules, or RequestEndSpin sets this flag.
					// Moving off screen clears it and sets OFF, so the award is sent once.
					if (_bEndBlackjackSpinRequested) {
						Debug.Log("Spin Result Chips to add: "+ m_spinResult.WinAmount.ToString());
						OnSpinCompleteEvent(m_spinResult.WinAmount);
							ShowWheelFromControllerCall(false);
					}
					break;
				case DailySpinManager.DailySpinStates.RESETTING_WHEEL:
					// MoveWheelOnScreen at the end of this case calls Reset and leaves the state
					// at WHEEL_MOVING_IN, so the assignment just before it lasts no further than
					// this frame.
					GameObjectExtensions.SetPosZ(transform,-45);
					foreach (AnimatorControllerParameter parameter in m_animator.parameters) {
						if (parameter.type == AnimatorControllerParameterType.Bool) {
							m_animator.SetBool(parameter.name, false);
						}
					}
					SetAnimationParameter("BoughtNewSpin",true);
					wheelSpinAnimator.Reset();
					m_lTotalSpinChipAward	= 0;
					m_spinResult=null;
					m_bSpinAwardPauseComplete = false;
					_bRequestBeginSpin = false;
					_bEndBlackjackSpinRequested = false;
					m_state = DailySpinManager.DailySpinStates.RESETTING_WHEEL;
					MoveWheelOnScreen();
					break;
			}
		}

		/// <summary>
		/// Only parameters the controller declares as Bool are set, so a controller without one is
		/// left unchanged.
		/// </summary>
		private void SetAnimationParameter(string parameterKey, bool parameterValue) {
			if (AnimatorHasBooleanParameter(m_animator, parameterKey)) {
				m_animator.SetBool(parameterKey, parameterValue);
			}
		}

		new public void Reset() {
			// Every Bool parameter is cleared before Init fires, so animator states that depend on
			// a leftover flag return to their start.
			foreach (AnimatorControllerParameter parameter in m_animator.parameters) {
				if (parameter.type == AnimatorControllerParameterType.Bool) {
					m_animator.SetBool(parameter.name, false);
				}
			}
			wheelSpinAnimator.Reset();
			TotalBonusAmountObject.SetActive(false);
			EndButton.SetActive(false);
			m_lTotalSpinChipAward	= 0;
			m_spinResult=null;
			m_bSpinAwardPauseComplete = false;
			_bRequestBeginSpin = false;
			_bEndBlackjackSpinRequested = false;
			if (BlackjackWheelSpinModel.ConfigComplete){
				m_state = DailySpinManager.DailySpinStates.OFF;
			}
			else {
				m_state = DailySpinManager.DailySpinStates.WAITING_FOR_CONFIG;
			}
			m_animator.SetTrigger("Init");
		}

		public bool AllowedToLaunchBigSpin()	{	return SceneAllowed();	}

		public bool SceneAllowed() {
			return Application.loadedLevelName == "BlackJack" || Application.loadedLevelName == "wheel_test";
		}

		public void BeginSpin(){
			_bRequestBeginSpin = true;
		}

		public void EndSpin(){
			_bEndBlackjackSpinRequested = true;
		}


		private void SetSpinResult(BlackjackWheelSpinModel.BlackjackSpinResult result){
			m_spinResult = result;
			m_lTotalSpinChipAward = m_spinResult.WinAmount;
		}


		private void ShowSpinResult() {
			TapToSpinObject.SetActive(false);
			// Invoke finds EndSpin by its name, so renaming that method stops the award from
			// ending. N0 adds group separators, for example 12500 becomes 12,500 under an English
			// culture.
			Invoke("EndSpin", WaitForHideSecondsAfterSpin);
			TotalBonusAmountObject.SetActive(true);
		TotalBonusAmountText.text = m_lTotalSpinChipAward.ToString("N0");
		}

		public void ShowWheelFromControllerCall(bool enable) {// need some way of displaying the wheel after phase controller
														  // calls to add item to wheel or level up
			if (enable) {
				MoveWheelOnScreen();
			}
			else {
				MoveWheelOffScreen();
			}
		}

		private void MoveWheelOnScreen() {
			BlackjackWheelSpinModel.ConfigKey 	= wheelConfig.text;
			Reset();
			m_animator.SetTrigger("BJwheel_in");
			m_state = DailySpinManager.DailySpinStates.WHEEL_MOVING_IN;
		}
		
		private void MoveWheelOffScreen() {
			BlackjackWheelSpinModel.ConfigKey 	= wheelConfig.text;
			m_animator.SetTrigger("BJwheel_out");
			m_state = DailySpinManager.DailySpinStates.OFF;
			_bEndBlackjackSpinRequested=false;
		}

		private void BeginSpinAnimation(){
			if (wheelSpinAnimator != null){
				SetSpinResult(BlackjackWheelSpinModel.GenerateSpinResult());
				wheelSpinAnimator.StartSpinAnimation(m_spinResult);			
			}
		}

		/// <summary>
		/// A null result leads here. Resetting the animator leaves SpinAnimationComplete and
		/// SpinInProgress both false, so the next WHEEL_SPINNING frame calls BeginSpinAnimation for
		/// a fresh result.
		/// </summary>
		private void Respin(){ // when spin is deemed to be free, just go back to state with "free" spin activated

			SetAnimationParameter("wheelSpinComplete",false);
			SetAnimationParameter("wheelRespin",true);
			m_state = DailySpinManager.DailySpinStates.WHEEL_SPINNING;
			wheelSpinAnimator.Reset();
		}

		private bool ReadyToSpin(){
			return (BlackjackWheelSpinModel.ConfigComplete && wheelSpinAnimator != null && wheelSpinAnimator.InitComplete);
		}

		private void StartSpinAwardPauseTimer(){
			if (m_spinAwardPauseTimer != null){
				m_spinAwardPauseTimer.Stop();
				m_spinAwardPauseTimer.Dispose();
				m_spinAwardPauseTimer = null;
			}
			m_spinAwardPauseTimer = new System.Timers.Timer(m_dSpinAwardPauseTime);
			m_bSpinAwardPauseComplete = false;
			m_spinAwardPauseTimer.AutoReset = false;
			m_spinAwardPauseTimer.Elapsed += OnSpinAwardPauseTimerComplete;
			m_spinAwardPauseTimer.Start();	
		}

		private void OnSpinAwardPauseTimerComplete(object source, System.Timers.ElapsedEventArgs e){
			m_bSpinAwardPauseComplete = true;
			m_spinAwardPauseTimer.Stop();
			m_spinAwardPauseTimer.Dispose();
			m_spinAwardPauseTimer = null;
		}

		private static bool AnimatorHasBooleanParameter(Animator animator, string parameterKey) {
			foreach (AnimatorControllerParameter parameter in animator.parameters) {
				if (parameter.name == parameterKey && parameter.type == AnimatorControllerParameterType.Bool) {
					return true;
				}
			}
			return false;
		}
	}
}

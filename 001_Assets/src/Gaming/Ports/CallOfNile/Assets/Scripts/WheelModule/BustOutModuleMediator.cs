/*
 * Links a dialog's open and close events to a wheel spin. When the dialog opens, it starts the
 * lights, shows the tap-to-spin text after a delay and arms Update so that a mouse release starts
 * the spin. When the dialog closes, it hides that text, stops the lights and disarms the spin. The
 * spin events are forwarded to WheelSpinAnimator's static events, so the win text fills in when a
 * spin completes and hides again when the dialog closes.
 */
using System;
using UnityEngine;
using System.Collections;
using WheelModule;

using TMPro;


namespace BustOutModule {
	using WheelSpinAnimator = WheelModule.WheelSpinAnimator;
	public class BustOutModuleMediator : MonoBehaviour {

		/// <summary>
		/// This static event stores its handlers on WheelSpinAnimator's static event, so a handler
		/// added here runs when any animator completes a spin, not just this mediator's.
		/// </summary>
		public static event Action<SpinResultData> OnSpinComplete
		{
			add { WheelSpinAnimator.OnSpinComplete += value; }
			remove { WheelSpinAnimator.OnSpinComplete -= value; }
		}

		public static event Action<SpinResultData> OnSpinStarted
		{
			add { WheelSpinAnimator.OnSpinStarted += value; }
			remove { WheelSpinAnimator.OnSpinStarted -= value; }
		}

		/// <summary>
		/// When this is false, Update never starts a spin, so StartSpin has to be called from
		/// elsewhere.
		/// </summary>
		[SerializeField] bool WaitForInputToSpin = true;
		[SerializeField] WTDialog.Dialog ContainingDialog;
		[SerializeField] WheelModule.WheelSpinAnimator wheelSpinAnimator;
		[SerializeField] LightAnimator LightAnim;
		[SerializeField] float TapToSpinAppearDelay = 0.15f;

		[SerializeField] TextMeshProUGUI WinText;
		[SerializeField] GameObject TapToSpinText;

		/// <summary>
		/// Set when the dialog opens and cleared by StartSpin or by the dialog closing; it gates
		/// both the click in Update and the delayed tap-to-spin text.
		/// </summary>
		bool ReadyToStartSpin;

		/// <summary>
		/// Nothing shown here resets this, so after the first spin IsSpinComplete depends only on
		/// the animator's SpinInProgress.
		/// </summary>
		bool SpinStarted;

		Animator anim;

		/// <summary>
		/// Each subscription made here is undone in OnDisable, so disabling and re-enabling does
		/// not stack duplicate handlers; HideWinText runs first so the text starts hidden.
		/// </summary>
		void OnEnable () {
			if(ContainingDialog != null) {
				ContainingDialog.OnOpen += OnDialogReady;
				ContainingDialog.OnClose += OnDialogNotReady;
			}

			if(WinText != null) {
				HideWinText ();
				OnSpinComplete += DisplayWinText;
				if(ContainingDialog != null) {
					ContainingDialog.OnClose += HideWinText;
				}
			}
		}

		void OnDisable () {
			if(ContainingDialog != null) {
				ContainingDialog.OnOpen -= OnDialogReady;
				ContainingDialog.OnClose -= OnDialogNotReady;
			}

			if(WinText != null) {
				OnSpinComplete -= DisplayWinText;
				if(ContainingDialog != null) {
					ContainingDialog.OnClose -= HideWinText;
				}
			}
		}

		void Update () {
			if(ReadyToStartSpin && WaitForInputToSpin ) {
				// Any release of the primary button counts, wherever it lands; StartSpin clears
				// ReadyToStartSpin, so one release starts only one spin.
				if(Input.GetMouseButtonUp(0)) {
					StartSpin();
				}
			}
		}
		
		public void FadeLights () {
			if(LightAnim != null) {
				LightAnim.FadeLightAnimation ();
			}
		}

		public void KillLights () {
			if(LightAnim != null) {
				LightAnim.StopLightAnimation ();
			}
		}

		public bool IsSpinComplete () {
			return SpinStarted && !wheelSpinAnimator.SpinInProgress;
		}
		
		public SpinResultData GetResults () {
			return wheelSpinAnimator.SpinResult;
		}

		public void StartSpin () {
			SpinStarted = true;
			ReadyToStartSpin = false;
			wheelSpinAnimator.StartSpinAnimation ();
		}

		void OnDialogReady () {
			// The coroutine yields before it checks ReadyToStartSpin, so the flag set just below
			// is already true when it looks.
			StartCoroutine(EnableTapToSpinTextAfterDelay ());
			if(LightAnim != null) {
				LightAnim.StartLightAnimation ();
			}
			ReadyToStartSpin = true;
		}

		void OnDialogNotReady () {

			if(TapToSpinText != null) {
				TapToSpinText.SetActive (false);
			}

			if(LightAnim != null) {
				LightAnim.StopLightAnimation ();
			}
			ReadyToStartSpin = false;
		}

		void DisplayWinText (SpinResultData result) {
			// N0 gives whole numbers with group separators, so 12500 becomes "12,500" in a culture
			// that uses commas; the loop below also covers WinText itself, because
			// GetComponentsInChildren includes the component's own object.
			WinText.SetText(string.Format("{0:N0}", result.WinAmount)); 
			WinText.gameObject.SetActive (true);

			var texts = WinText.GetComponentsInChildren<TextMeshProUGUI> ();
			foreach (var text in texts) {
				text.SetText (string.Format("{0:N0}", result.WinAmount));
			}
		}

		void HideWinText () {
			WinText.gameObject.SetActive (false);
		}

		IEnumerator EnableTapToSpinTextAfterDelay () {
			yield return new WaitForSeconds (TapToSpinAppearDelay);
			// The flag is checked again because the dialog may close, or a spin may start, during
			// the delay.
			if(TapToSpinText != null && ReadyToStartSpin) {
				TapToSpinText.SetActive (true);
			}
		}
	}
}

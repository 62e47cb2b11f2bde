/*
 * Runs a slot machine's spin button that also slams the reels and toggles auto-spin. Holding the
 * button for AutoSpinHoldSeconds starts auto-spin through a coroutine, and releasing or leaving
 * the button earlier cancels that timer. The slot's spin start, payout and spin complete callbacks
 * update the shared Spinning, Slammed and PayoutSeconds state, and each completion during
 * auto-spin queues the next click. A click during a spin slams the reels, and a click during
 * auto-spin stops it. The click that ends the starting hold is absorbed through JustStarted.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using TorvoNo;

namespace CallaZa {
	
	[RequireComponent(typeof(Image), typeof(AutoSpinConfig))]
	public class AutoSpinButton : Button, SpinStartAction, SpinCompleteAction, PayoutAction, CompletableGameplayAction {
		
		AutoSpinConfig Conf;
		SlotBehavior Slot;

		bool JustStarted;
		bool Spinning;
		bool Slammed;
		float PayoutSeconds;
		/// <summary>
		/// These start as no-op enumerators so StopCoroutine has something to stop before any real
		/// timer has been started.
		/// </summary>
		IEnumerator HoldButtonTimer = Coroutines.NoOp();
		IEnumerator SpinDelayTimer = Coroutines.NoOp();
		
		bool _auto;

		public bool IsSpinning { get { return Spinning; } }

		bool AutoSpinning {
			get { return _auto; }
			set {
				// The assignment both stores the value and chooses the branch, so the screen stays
				// awake for as long as auto-spin is on.
				if (_auto = value) {
					Screen.sleepTimeout = SleepTimeout.NeverSleep;
				} else {
					Screen.sleepTimeout = SleepTimeout.SystemSetting;
				}
			}
		}

		protected override void Awake() {
			base.Awake();
			this.Conf = GetComponent<AutoSpinConfig>();
			Slot = GetComponentInParent<SlotBehavior>();
			if (Slot == null) {
				throw new System.InvalidProgramException("parent object must have a SlotBehavior component");
			}
		}

		protected override void OnEnable() {
			base.OnEnable();
			this.PayoutSeconds = 0;
			
			// When auto-spin is forced or set to begin on enable, the auto sprite is shown at once
			// and the first click comes after the hold delay.
			bool spinning = this.Conf.ForceAutoSpin || Conf.AutoSpinOnEnable;
			this.AutoSpinning = spinning;
			if (spinning) {
				StartCoroutine(DelayStartAutoSpin(true));
			} else {
				UnsetImageOverride();
			}
		}
		
		void SetSpinning() {
			Spinning = true;
			if (!AutoSpinning) { // don't change spin/auto sprites during auto spinning
				this.image.overrideSprite = Conf.SlamSprite;
			}
		}
		
		void UnsetImageOverride() {
			this.image.overrideSprite = null;
		}

		protected override void OnDisable() {
			base.OnDisable();
			if (AutoSpinning) {
				AutoSpinning = false;
			}
		}

		void SpinStartAction.OnSpinStart() {
			this.Slammed = false;
			this.PayoutSeconds = 0;

			// don't change the button sprite if autospin is active
			SetSpinning();
		}

		public void OnSpinComplete() {
			Spinning = false;
			if (Slammed) {
				StartCoroutine(SetInteractableAfter(Conf.AfterSlamDelaySeconds));
			}

			if (AutoSpinning) {
				// Any pending delayed click is stopped before another is queued, so only one next
				// spin waits at a time.
				StopCoroutine(SpinDelayTimer);
				QueueNextSpin();
			} else {
				UnsetImageOverride();
			}
		}

		int SpinStartAction.Priority { get { return Conf.SpinStartPriority; } }
		int SpinCompleteAction.Priority { get { return Conf.SpinCompletePriority; } }
		
		public void StopAutoSpin() {
			StopCoroutine(SpinDelayTimer);
			AutoSpinning = false;
			UpdateButtonSprite();
		}

		public void RestartForcedAutoSpins() {
			if (Conf.ForceAutoSpin) {
				// A click is queued only when idle; if a spin is already running, OnSpinComplete
				// queues the next one once AutoSpinning is true.
				if (!Spinning && !AutoSpinning) { // this is the beginning of the forced auto spin
					QueueNextSpin();
				}
				AutoSpinning = true;
			}
		}

		IEnumerator DelayStartAutoSpin(bool updateImageImmediately=false) {
			if (updateImageImmediately) {
				UpdateButtonSprite();
			}
			yield return new WaitForSeconds(Conf.AutoSpinHoldSeconds);
			AutoSpinning = true;
			if (!updateImageImmediately) {
				UpdateButtonSprite();
			}
			ClickButton();
			// JustStarted makes the click from releasing the hold continue auto-spin instead of
			// stopping it.
			JustStarted = true;
		}

		void QueueNextSpin() {
			StartCoroutine(SpinDelayTimer = ClickButtonOnDelay());
		}

		IEnumerator ClickButtonOnDelay() {
			// For example, an interval of 1.5 plus a fanfare of 2 after a payout waits 3.5
			// seconds; OnSpinStart resets PayoutSeconds to zero.
			yield return new WaitForSeconds(Conf.AutoSpinIntervalSeconds + PayoutSeconds);
			ClickButton();
		}

		void ClickButton() {
			onClick.Invoke();
		}

		void UpdateButtonSprite() {
			Image img = this.image;
			if (AutoSpinning) {
				img.overrideSprite = Conf.AutoSpinSprite;
			} else if (Spinning) {
				img.overrideSprite = Conf.SlamSprite;
			} else {
				img.overrideSprite = null;
			}
		}
		
		void SetScale(float f) {
			transform.SetLocalScaleX(f);
			transform.SetLocalScaleY(f);
		}

		public override void OnPointerDown(PointerEventData eventData) {
			if (!IsInteractable()) return;
			
			base.OnPointerDown(eventData);
			
			SetScale(Conf.ButtonDepressedScale);

			if (!Spinning && !AutoSpinning) { // decide whether or not to autospin:
				// If the button is released or left before the hold delay ends, the stopped timer
				// leaves an ordinary click.
				StartCoroutine(HoldButtonTimer = DelayStartAutoSpin());
			}
		}

		public override void OnPointerUp(PointerEventData eventData) {
			if (!IsInteractable()) return;
			
			StopCoroutine(HoldButtonTimer);
			
			SetScale(1);
			base.OnPointerUp(eventData);
		}

		public override void OnPointerExit(PointerEventData eventData) {
			if (!IsInteractable()) return;
			
			StopCoroutine(HoldButtonTimer);
			
			base.OnPointerExit(eventData);
		}

		public override void OnPointerClick(PointerEventData eventData) {
			if (!IsInteractable()) return;
			
			if (Spinning && !JustStarted) {
				if (!AutoSpinning) { // suppress button clicks until active spin completes (so the buttons don't blink into existence as they do during autospins)
					// After a manual slam the button stays disabled until AfterSlamDelaySeconds
					// after the spin completes.
					interactable = false;
				}
				Slammed = true;
				Slot.SlamReels();
				Spinning = false;
				UpdateButtonSprite();
				
			} else if (!AutoSpinning) { // allow normal clicks to fall through when we are not autospinning
				base.OnPointerClick(eventData);
				
			} else if (JustStarted || Conf.ForceAutoSpin) { // we've just started spinning; reset and continue
				// The flag is cleared, so the next click during ordinary auto-spin stops it;
				// forced auto-spin ignores such clicks.
				JustStarted = false;
				
			} else { // we were autospinning
				StopAutoSpin();				
			}
		}

		IEnumerator SetInteractableAfter(float seconds) {
			yield return new WaitForSeconds(seconds);
			interactable = true;
		}

		bool CompletableGameplayAction.Complete { get { return true; } }
		int PayoutAction.Priority { get { return Conf.PayoutPriority; } }

		void PayoutAction.OnPayout(int payout) {
			// The payout amount is ignored; any payout adds the same fanfare time before the next
			// auto-spin.
			PayoutSeconds = Conf.AdditionalSecondsForPayoutFanfare;
		}
	}
}

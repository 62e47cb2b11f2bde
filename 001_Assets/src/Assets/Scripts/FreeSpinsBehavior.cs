/*
 * Runs a free-spins phase on the attached slot. AddFreeSpins raises a remaining-spins count, and
 * Spin spends one spin from it to start a spin on the slot, but only while spins remain and the
 * slot can spin. After each spin completes, a count of zero ends the phase. If a payout
 * calculation component is present, its payout is computed, stored and logged with its analytics
 * properties before the phase ends. Enabling the phase restores the slot's starting symbols.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(SlotBehavior))]
	public class FreeSpinsBehavior : GamePhase, SpinCompleteAction, CompletableGameplayAction {
		[SerializeField]
		private TextMeshPro FreeSpinsRemainingText;
		[SerializeField]
		private int SpinCompletePriority;

		private int remaining;

		private SlotBehavior BaseBehavior;

		public int Remaining {
			get {
				return remaining;
			}
			// Every write refreshes the on-screen count, so change the count through this property
			// rather than the field.
			private set {
				remaining = value;
				FreeSpinsRemainingText.text = remaining.ToString();
			}
		}
		public int Payout { get; set; }

		private void Awake() {
			BaseBehavior = GetComponent<SlotBehavior>();
		}

		private void OnEnable() {
			BaseBehavior.ResetToStartingSymbols();
			BaseBehavior.ShowCurrentSymbols();
		}

		public void OnSpinComplete() {
			CheckComplete();
		}
		public int Priority { get {
				return SpinCompletePriority;
			}
		}
		bool CompletableGameplayAction.Complete {
			get { return true; }
		}

		public void AddFreeSpins(int spins) {
			Remaining += spins;
		}

		public void Spin() {
			if(Remaining <= 0 || !BaseBehavior.CanSpin)
				return;
			Remaining--;
			BaseBehavior.Spin();
		}

		public void Reset() {
			Remaining = 0;
		}

		private void CheckComplete() {
			// Only an exact zero ends the phase; Spin never decrements below zero because it
			// returns early at zero.
			if(Remaining == 0) {
				FreeSpinPayoutCalculation payout = GetComponent<FreeSpinPayoutCalculation>();
				if(payout != null) {
					Payout = payout.Calculate();

					Dictionary<string, string> completeEndProperties = new Dictionary<string, string>();
					completeEndProperties.Add("payout", Payout.ToString());
					payout.AddAnalyticsPayoutProperties(completeEndProperties);
					BackendFactory.GetBackendInstance().LogEvent("Gameplay", "FreeSpinsComplete", completeEndProperties);
				}
				PhaseComplete();
			}
		}
	}
}

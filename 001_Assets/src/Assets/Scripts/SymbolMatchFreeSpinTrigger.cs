/*
 * Awards free spins when a chosen symbol lands a configured number of times in one spin. At spin
 * start the count and readiness are cleared, and each landed reel adds its matching symbols to the
 * count. On spin completion the total is looked up in MatchCounts, and the paired SpinsPerMatch
 * entry is added to the free-spins behavior and shown as tens and ones digits. The trigger is then
 * marked ready, and Transition switches state and logs how many spins were earned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(SlotBehavior))]
	public class SymbolMatchFreeSpinTrigger : MonoBehaviour, GamePhaseTransitionTrigger, SpinStartAction, ReelLandedAction, SpinCompleteAction {
		[SerializeField]
		private int[] SpinsPerMatch;
		[SerializeField]
		private int SpinStartPriority;
		[SerializeField]
		private int SpinCompletePriority;
		[SerializeField]
		private int ReelLandedPriority;
		[SerializeField]
		private int TransitionPriority;
		[SerializeField]
		private uint SymbolId;
		[SerializeField]
		private uint[] MatchCounts;
		[SerializeField]
		private StateTransition StateTransition;
		[SerializeField]
		private FreeSpinsBehavior FreeSlot;
		[SerializeField]
		private MultiTextMeshPro TensText;
		[SerializeField]
		private MultiTextMeshPro OnesText;

		private uint MatchCount;
		private int TriggeredSpins;
		private bool TransitionReady;

		private void ResetReadyState() {
			// Runs at every spin start, so a trigger from an earlier spin cannot carry over.
			TransitionReady = false;
			MatchCount = 0;
		}
		public void Transition() {
			StateTransition.Transition();
			BackendFactory.GetBackendInstance().LogEvent("Gameplay", "FreeSpinsTriggered", freeSpinStartProperties());
		}
		private Dictionary<string, string> freeSpinStartProperties() {
			Dictionary<string, string> props = new Dictionary<string, string>();
			props.Add("label", "free spins earned as an integer");
			props.Add("value", TriggeredSpins.ToString());
			return props;
		}
		int GamePhaseTransitionTrigger.Priority {
			get { return TransitionPriority; }
		}
		bool CompletableGameplayAction.Complete {
			get { return true; }
		}
		public bool Ready {
			get {
				return TransitionReady;
			}
		}
		void SpinStartAction.OnSpinStart() {
			ResetReadyState();
		}
		int SpinStartAction.Priority {
			get {
				return SpinStartPriority;
			}
		}
		int ReelLandedAction.Priority {
			get {
				return ReelLandedPriority;
			}
		}
		int SpinCompleteAction.Priority {
			get {
				return SpinCompletePriority;
			}
		}
		void SpinCompleteAction.OnSpinComplete() {
			AddSpinsForMatchCount();
		}
		public void OnReelLanded(int reel, TorvoNo.Symbol[] symbols, bool slammed) {
			Array.ForEach(symbols, s => {
				if(s.Id == SymbolId)
					MatchCount++;
			});
		}
		private void AddSpinsForMatchCount() {
			// Only an exact count matches, so a total between or beyond the configured entries
			// awards nothing. The first equal entry wins, and its index selects from
			// SpinsPerMatch, which must be at least as long as MatchCounts.
			int matchIndex = Array.FindIndex(MatchCounts, c => MatchCount == c);
			if(matchIndex >= 0) {
				int freeSpins = SpinsPerMatch[matchIndex];
				FreeSlot.AddFreeSpins(freeSpins);

				TriggeredSpins = freeSpins;
				// Single-digit awards leave the tens display blank; for example, 15 spins show 1
				// and 5.
				if(freeSpins < 10) {
					TensText.SetText(string.Empty);
					OnesText.SetText(freeSpins.ToString("N0"));
				} else {
					TensText.SetText((freeSpins / 10).ToString("N0"));
					OnesText.SetText((freeSpins % 10).ToString("N0"));
				}

				TransitionReady = true;
			}
		}
	}
}

/*
 * Awards extra free spins based on how many reels landed the configured scatter symbol in one
 * spin. The count is reset at spin start and rises by at most one per landed reel. At spin
 * completion, the count is looked up in the SpinsPerMatch table, and the matching spins are added
 * through FreeSpinsBehavior.
 */
using System;
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(SlotBehavior), typeof(FreeSpinsBehavior))]
	public class ScatterMatchAdditionalSpinAction : MonoBehaviour, SpinStartAction, ReelLandedAction, SpinCompleteAction {
		[SerializeField]
		private uint SymbolId;
		[SerializeField]
		private SpinsPerMatch[] SpinsPerMatch;
		[SerializeField]
		private int SpinStartPriority;
		[SerializeField]
		private int ReelLandedPriority;
		[SerializeField]
		private int SpinCompletePriority;

		private FreeSpinsBehavior FreeSlot;
		private int MatchCount;

		private void Awake() {
			FreeSlot = GetComponent<FreeSpinsBehavior>();
			// A non-scatter id throws here, so a misconfigured component fails at load instead of
			// during play.
			if(!GetComponent<SlotBehavior>().SymbolForId(SymbolId).IsScatter)
				throw new System.InvalidProgramException("must specify a scatter symbol id");
		}

		void SpinStartAction.OnSpinStart() {
			MatchCount = 0;
		}
		int SpinStartAction.Priority {
			get { return SpinStartPriority; }
		}
		void ReelLandedAction.OnReelLanded(int reel, TorvoNo.Symbol[] symbols, bool slammed) {
			foreach(TorvoNo.Symbol symbol in symbols) {
				if(symbol.Id == SymbolId) {
					// The break counts a reel once, even if the scatter shows on several of its
					// rows.
					MatchCount++;
					break;
				}
			}
		}
		int ReelLandedAction.Priority {
			get { return ReelLandedPriority; }
		}
		void SpinCompleteAction.OnSpinComplete() {
			AddSpinsForMatchCount(MatchCount);
		}
		int SpinCompleteAction.Priority {
			get { return SpinCompletePriority; }
		}
		bool CompletableGameplayAction.Complete {
			get { return true; }
		}

		private void AddSpinsForMatchCount(int count) {
			// Only an entry whose count matches exactly awards spins; e.g. 3 scatter reels with no
			// entry for 3 add nothing.
			SpinsPerMatch spins = Array.Find(SpinsPerMatch, c => count == c.MatchCount);
			if(spins != null)
				FreeSlot.AddFreeSpins(spins.Spins);
		}
	}
}

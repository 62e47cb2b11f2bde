/*
 * Debug entry points that fire the bonus-game or free-spin state transitions directly, with an
 * option to reset and reload the free-spin count before the free-spin transition.
 */
using UnityEngine;

namespace CallaZa {
	public class DebugCheats : MonoBehaviour {
		[SerializeField] StateTransition BonusGameTransition;
	
		[SerializeField] StateTransition FreeSpinTransition;
		/// <summary>
		/// When false, the free-spin transition runs with whatever count FreeSpins already holds.
		/// </summary>
		[SerializeField] bool ForceFreeSpinCount;
		[SerializeField] int ForcedFreeSpins;
		[SerializeField] FreeSpinsBehavior FreeSpins;
	
		public void TriggerBonusGame() {
			this.BonusGameTransition.Transition();
		}
	
		public void TriggerFreeSpins() {
			if (this.ForceFreeSpinCount) {
				FreeSpins.Reset();
				FreeSpins.AddFreeSpins(ForcedFreeSpins);
			}
			
			this.FreeSpinTransition.Transition();
		}
	}
}

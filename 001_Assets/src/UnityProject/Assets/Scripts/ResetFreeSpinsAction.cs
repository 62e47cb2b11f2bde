/*
 * Resets the assigned free-spins behaviour whenever the action runs.
 */
using UnityEngine;

namespace CallaZa {
	public class ResetFreeSpinsAction : PrioritizedTransitionAction {

		[SerializeField]
		private FreeSpinsBehavior FreeSpins;

		override public void DoAction() {
			FreeSpins.Reset();
		}
	}
}

/*
 * Copies the line bet and line count from the base slot to the free-spin slot, so free spins use
 * the same bet.
 */
using UnityEngine;

namespace CallaZa {
	public class FreeSpinLineCostForwardAction : PrioritizedTransitionAction {

		[SerializeField]
		private SlotBehavior BaseSlot;
		[SerializeField]
		private SlotBehavior FreeSpin;

		override public void DoAction() {
			FreeSpin.LineBet = BaseSlot.LineBet;
			FreeSpin.Lines = BaseSlot.Lines;
		}
	}
}

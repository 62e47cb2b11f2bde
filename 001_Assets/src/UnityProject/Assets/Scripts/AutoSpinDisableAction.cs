/*
 * Stops automatic spinning on the assigned auto-spin button when the action runs.
 */
using UnityEngine;

namespace CallaZa {
	public class AutoSpinDisableAction : PrioritizedTransitionAction {

		[SerializeField]
		private AutoSpinButton AutoSpinButton;

		override public void DoAction() {
			AutoSpinButton.StopAutoSpin();
		}
	}
}

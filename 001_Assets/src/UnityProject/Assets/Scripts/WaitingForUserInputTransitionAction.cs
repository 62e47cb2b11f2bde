/*
 * Shows the continue button and stays incomplete until it is clicked. With no button assigned, the
 * action completes at once so it never blocks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CallaZa {
	public class WaitingForUserInputTransitionAction : PrioritizedTransitionAction {
		[SerializeField]
		public Button continueButton;
		private bool complete;

		override public void DoAction() {
			if (continueButton != null) {
				complete = false;
				continueButton.onClick.AddListener(ContinueClicked);
				continueButton.gameObject.SetActive(true);
			} else {
				complete = true;
			}
		}

		public void ContinueClicked() {
			// Unhooking here stops repeated runs from stacking listeners on the button.
			continueButton.onClick.RemoveListener(ContinueClicked);
			complete = true;
		}

		override public bool Complete() {
			return complete;
		}
	}
}

/*
 * Sets the canvas group's interactable flag to the serialized value when the action runs.
 */
using UnityEngine;

namespace CallaZa {
	public class SetCanvasGroupInteractableAction : PrioritizedTransitionAction {

		[SerializeField]
		private CanvasGroup CanvasGroup;
		[SerializeField]
		private bool Interactable;

		override public void DoAction() {
			CanvasGroup.interactable = Interactable;
		}
	}
}

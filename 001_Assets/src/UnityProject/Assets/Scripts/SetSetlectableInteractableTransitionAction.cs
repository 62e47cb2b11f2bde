/*
 * Sets the assigned UI selectable's interactable flag to the serialized value when the action
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CallaZa {
	public class SetSetlectableInteractableTransitionAction : PrioritizedTransitionAction {

		[SerializeField]
		private Selectable Selectable;
		[SerializeField]
		private bool Interactable;

		override public void DoAction() {
			Selectable.interactable = Interactable;
		}
	}
}

/*
 * Activates or deactivates the target object as configured; with no target assigned the action
 * does nothing.
 */
using UnityEngine;

namespace CallaZa {
	public class SetObjectActiveTransitionAction : PrioritizedTransitionAction {

		[SerializeField]
		private GameObject TargetGameObject;
		[SerializeField]
		private bool SetTargetActive;

		override public void DoAction() {
			if (TargetGameObject != null) {
				TargetGameObject.SetActive(SetTargetActive);
			}
		}
	}
}

/*
 * Moves the target transform to the configured position, relative to its parent, when the action
 * runs.
 */
using UnityEngine;

namespace CallaZa {
	public class SetLocalPositionAction : PrioritizedTransitionAction {

		[SerializeField]
		private Transform ToPosition;
		[SerializeField]
		private Vector3 NewLocalPosition;

		override public void DoAction() {
			ToPosition.localPosition = NewLocalPosition;
		}
	}
}

/*
 * Fires the named trigger on the target animator. If either the animator or the name is unset, it
 * logs an error showing both values instead.
 */
using UnityEngine;

namespace CallaZa {
	public class TriggerAnimationTransitionAction : PrioritizedTransitionAction {

		[SerializeField]
		private Animator TargetAnimator;
		[SerializeField]
		private string TriggerName;

		override public void DoAction() {
			if (TargetAnimator != null && TriggerName != null) {
				TargetAnimator.SetTrigger(TriggerName);
			} else {
				Debug.LogErrorFormat("PlayAnimationTransitionAction.DoAction()\nTargetAnimator or TriggerName not set!!\nTargetAnimator: {0}\nTriggerName: {1}",
					TargetAnimator, TriggerName);
			}
		}
	}
}

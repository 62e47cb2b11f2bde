/*
 * Ends a playing animation after an optional delay and reports completion once it has done so. If
 * nothing is playing, the action is complete at once.
 */
using UnityEngine;
using System.Collections;

namespace CallaZa {

	public class EndPlayingAnimationAfterDelayAction : PrioritizedTransitionAction {

		[SerializeField]
		private AnimationControlBehavior AnimationControl;
		[SerializeField]
		private float DelayBeforeEnd;

		private bool complete;
		override public void DoAction() {

			complete = false;

			if (AnimationControl.IsPlaying) {
				StartCoroutine(DelayEnd());
			} else {
				complete = true;
			}

		}

		override public bool Complete() {
			return complete;
		}

		private IEnumerator DelayEnd() {
			// With no delay the coroutine never yields, so End runs inside DoAction itself.
			if (DelayBeforeEnd > 0) {
				yield return new WaitForSeconds(DelayBeforeEnd);
			}
			AnimationControl.End ();
			complete = true;
		}
	}
}

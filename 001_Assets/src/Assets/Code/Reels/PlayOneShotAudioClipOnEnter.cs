/*
 * Animator state behaviour that plays Sound once through the animator object's AudioSource each
 * time the state is entered.
 */
using UnityEngine;

namespace CallaZa {
	public class PlayOneShotAudioClipOnEnter : StateMachineBehaviour {
		[SerializeField] AudioClip Sound;
		
		public override void OnStateEnter(
			Animator animator,
			AnimatorStateInfo stateInfo,
			int layerIndex
		) {
			animator.GetComponent<AudioSource>().PlayOneShot(Sound);
		}
	}
}

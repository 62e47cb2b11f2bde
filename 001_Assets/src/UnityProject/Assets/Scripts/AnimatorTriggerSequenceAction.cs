/*
 * Fires one animator trigger on each listed animator in turn, pausing after each one and
 * optionally playing a one-shot sound with each. The action reports completion only after the last
 * pause.
 */
using System.Collections;
using UnityEngine;

namespace CallaZa {

	public class AnimatorTriggerSequenceAction : PrioritizedTransitionAction {
		[SerializeField]
		private float InterTriggerDelaySeconds;
		[SerializeField]
		private Animator[] Animators;
		[SerializeField]
		private string Trigger;

		[SerializeField]
		private AudioSource Audio;
		[SerializeField]
		private AudioClip OneShotTriggerSound;

		private bool complete;
		private int TriggerHash;
		private bool PlaySound;

		void Awake() {
			// The hash and the sound flag are computed once, so changing Trigger or the audio
			// fields after Awake has no effect.
			TriggerHash = Animator.StringToHash(Trigger);

			PlaySound = Audio != null && OneShotTriggerSound != null;
		}

		override public void DoAction() {
			complete = false;
			StartCoroutine(TriggerAnimations());
		}

		private IEnumerator TriggerAnimations() {
			for (int i = 0; i < Animators.Length; i++) {
				Animators[i].SetTrigger(TriggerHash);
				if (PlaySound) {
					Audio.PlayOneShot(OneShotTriggerSound);
				}

				yield return new WaitForSeconds(InterTriggerDelaySeconds);
			}
			complete = true;
		}

		override public bool Complete() {
			return complete;
		}
	}
}

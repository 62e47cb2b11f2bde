/*
 * Plays the clip once on the audio source at the given volume scale, which defaults to 1, when the
 * action runs.
 */
using UnityEngine;

namespace CallaZa {
	public class OneShotAudioClipAction : PrioritizedTransitionAction {

		[SerializeField]
		private AudioSource AudioSource;
		[SerializeField]
		private AudioClip AudioClip;
		[SerializeField]
		private float VolumeScale = 1f;

		override public void DoAction() {
			AudioSource.PlayOneShot(AudioClip, VolumeScale);
		}
	}
}

/*
 * Plays or stops one audio source when the action runs, depending on the serialized choice; any
 * other value does nothing.
 */
using UnityEngine;

namespace CallaZa {
	public class AudioSourceControlAction : PrioritizedTransitionAction {

		[SerializeField]
		private AudioSource AudioSource;

		public enum AudioSourceAction {
			Play,
			Stop
		}

		[SerializeField]
		private AudioSourceAction Action;

		override public void DoAction() {
			switch(Action) {
			case AudioSourceAction.Play:
				AudioSource.Play();
				break;
			case AudioSourceAction.Stop:
				AudioSource.Stop();
				break;
			default:
				break;
			}
		}
	}
}

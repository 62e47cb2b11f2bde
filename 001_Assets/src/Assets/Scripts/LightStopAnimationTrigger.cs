/*
 * Plays its configured animations when the light stops, orders itself among light-stopped actions
 * by a serialized priority, and always reports itself complete.
 */
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(LightStopGamePhase))]
	public class LightStopAnimationTrigger : MultipleAnimationsTriggerBehavior, LightStoppedAction {
		[SerializeField]
		private int LightStoppedPriority;

		void LightStoppedAction.OnLightStopped() {
			TriggerAnimations();
		}
		int LightStoppedAction.Priority {
			get { return LightStoppedPriority; }
		}
		bool CompletableGameplayAction.Complete {
			get { return true; }
		}
	}
}

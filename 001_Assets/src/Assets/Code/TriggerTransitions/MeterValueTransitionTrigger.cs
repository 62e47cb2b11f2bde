/*
 * Transition trigger that is Ready once the meter reaches TransitionValue; when fired, it runs its
 * state transition and then logs a bonus-game event to the backend.
 */
using UnityEngine;

namespace CallaZa {
	public class MeterValueTransitionTrigger : MonoBehaviour, GamePhaseTransitionTrigger {
		
		[SerializeField] int priority;
		[SerializeField] MeterBehavior Meter;
		[SerializeField] long TransitionValue;
		[SerializeField] StateTransition StateTransition;
	
		public void Transition() {
			this.StateTransition.Transition();
            BackendFactory.GetBackendInstance().LogEvent("Gameplay", "BonusGameTriggered", null);
		}
	
		public int Priority { get { return priority; } }
		/// <summary>
		/// Ready while the meter stays at or above the value; e.g. TransitionValue 10 is ready at
		/// 10 and 15.
		/// </summary>
		public bool Ready { get { return Meter.Value >= TransitionValue; } }
	}
}

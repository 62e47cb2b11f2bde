/*
 * Sets an Animator trigger whenever the sibling meter changes and its value is at or above
 * TriggerValue (THRESHOLD) or equal to it (EXACT). Awake caches the meter, and OnEnable and
 * OnDisable add and remove the one handler that Type selects.
 */
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(MeterBehavior))]
	public class MeterValueAnimationTrigger : MonoBehaviour {

		public enum TriggerType { THRESHOLD, EXACT };

		[SerializeField] Animator Animator;
		[SerializeField] string Trigger;
		[SerializeField] int TriggerValue;
		[SerializeField] TriggerType Type;

		MeterBehavior Meter;
		
		void Awake() {
			this.Meter = GetComponent<MeterBehavior>();
		}
		
		void OnEnable() {
			// Type must not change while enabled, or OnDisable removes a different handler and the
			// original one stays subscribed.
			if (Type == TriggerType.THRESHOLD) {
				Meter.OnMeterChanged += ThresholdCheckAndTriggerAnimation;
			}
			if (Type == TriggerType.EXACT) {
				Meter.OnMeterChanged += ExactCheckAndTriggerAnimation;
			}
		}

		void OnDisable() {
			if (Type == TriggerType.THRESHOLD) {
				Meter.OnMeterChanged -= ThresholdCheckAndTriggerAnimation;
			}
			if (Type == TriggerType.EXACT) {
				Meter.OnMeterChanged -= ExactCheckAndTriggerAnimation;
			}
		}

		void ThresholdCheckAndTriggerAnimation() {
			// THRESHOLD fires on every change at or above the value; e.g. TriggerValue 10 and
			// changes to 10 then 12 set the trigger twice.
			if (Meter.Value >= TriggerValue) {
				Animator.SetTrigger(Trigger);
			}
		}

		void ExactCheckAndTriggerAnimation() {
			if (Meter.Value == TriggerValue) {
				Animator.SetTrigger(Trigger);
			}
		}
		
	}
}

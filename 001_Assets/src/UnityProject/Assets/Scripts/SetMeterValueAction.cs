/*
 * Sets the assigned meter to a fixed serialized value when the action runs.
 */
using UnityEngine;

namespace CallaZa {
	public class SetMeterValueAction : PrioritizedTransitionAction {

		[SerializeField]
		private MeterBehavior Meter;
		[SerializeField]
		private int MeterValue;

		override public void DoAction() {
			Meter.Value = MeterValue;
		}
	}
}

/*
 * Sets the referenced meter's value through a single public int method.
 */
using UnityEngine;

namespace CallaZa {
	public class SetMeterValue : MonoBehaviour {
		
		[SerializeField] MeterBehavior Meter;
		
		public void MeterValue(int value) {
			Meter.Value = value;
		}
	}
}

/*
 * Hides its own game object once the wheel reports a spin start, and that deactivation
 * unsubscribes it through OnDisable.
 */
using UnityEngine;
using WheelModule;

namespace BustOutModule {
	public class TapToSpinMediator : MonoBehaviour {

		void OnEnable () {
			BustOutModuleMediator.OnSpinStarted += OnWheelSpinStarted;
		}

		void OnDisable () {
			BustOutModuleMediator.OnSpinStarted -= OnWheelSpinStarted;
		}

		void OnWheelSpinStarted (SpinResultData data) {
			gameObject.SetActive (false);
		}
	}
}

/*
 * Stops auto spin on the sibling button whenever the static level-up event fires while enabled;
 * the level itself is ignored.
 */
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(AutoSpinButton))]
	public class DisableAutoSpinOnLevelUp : MonoBehaviour {
		
		void OnEnable() {
			ExpManager.OnLevelUp += DisableAutoSpin;
		}
		
		void OnDisable() {
			ExpManager.OnLevelUp -= DisableAutoSpin;
		}
		
		void DisableAutoSpin(uint lvl) {
			GetComponent<AutoSpinButton>().StopAutoSpin();
		}
	}
}

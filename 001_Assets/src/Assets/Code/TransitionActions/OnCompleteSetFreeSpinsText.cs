/*
 * When the sibling game phase completes, writes the remaining free spins into the text using
 * TextFormat, listening only while enabled.
 */
using UnityEngine;
using TMPro;

namespace CallaZa {
	[RequireComponent(typeof(GamePhase))]
	public class OnCompleteSetFreeSpinsText : MonoBehaviour {
	
		[SerializeField] FreeSpinsBehavior FreeSpins;
		[SerializeField] TextMeshPro FreeSpinsText;
		[SerializeField] string TextFormat;
	
		void OnEnable() {
			GetComponent<GamePhase>().OnPhaseComplete += SetFreeSpinsText;
		}
		
		void OnDisable() {
			GetComponent<GamePhase>().OnPhaseComplete -= SetFreeSpinsText;
		}
		
		void SetFreeSpinsText() {
			// The count fills TextFormat's {0}; e.g. "{0} FREE SPINS" with 8 shows 8 FREE SPINS.
			this.FreeSpinsText.text = string.Format(TextFormat, FreeSpins.Remaining);
		}
	}
}

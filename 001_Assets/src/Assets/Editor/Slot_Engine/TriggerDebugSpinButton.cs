/*
 * Debug UI component that forwards two button actions to the DebugCheats instance found at start,
 * and hides itself when none exists.
 */
using UnityEngine;
using CallaZa;

namespace TorvoNo {
	public class TriggerDebugSpinButton : MonoBehaviour {
	
		private DebugCheats Cheats;

		void Start () {
			Cheats = GameObject.FindObjectOfType<DebugCheats>();
			
			if(Cheats == null) {
				this.gameObject.SetActive(false);
			}
		}

		public void TriggerBonusGame() {
			Cheats.TriggerBonusGame();
		}
		
		public void TriggerFreeSpins() {
			Cheats.TriggerFreeSpins();
		}
	}
}

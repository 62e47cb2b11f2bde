/*
 * Adds each finished spin's win to the player's chip count. It does this through the completion
 * event of the spin manager on the same GameObject.
 */
using UnityEngine;

namespace Casino_BlackJack {

	public class BlackjackWheelChipAward : MonoBehaviour {

		private void Awake() {
			// GetComponent needs a BlackjackWheelSpinManager on this same object.
			GetComponent<BlackjackWheelSpinManager>().OnSpinCompleteEvent += AwardChips;
		}

		private void AwardChips(long winAmount) {
			PersistentDataManager.ModifyChipCount(winAmount);
		}
	}
}

/*
 * Adds the free-spin payout to the balance store and spawns matching chips at the anchor's world
 * position.
 */
using UnityEngine;

namespace CallaZa {
	public class FreeSpinsPayoutAction : PrioritizedTransitionAction {

		[SerializeField]
		private FreeSpinsBehavior FreeSpins;
		[SerializeField]
		private Transform FlyingChipsAnchor;

		override public void DoAction() {
			int payout = FreeSpins.Payout;
			BalanceStore.Instance.Alter(payout);

			StandaloneLevelController.Instance.SpawnChipPrefabs(FlyingChipsAnchor.position, payout);
		}
	}
}

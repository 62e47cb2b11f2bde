/*
 * Credits the light-stop phase's final payout to the balance store and spawns chips for that
 * amount at the anchor's world position.
 */
using UnityEngine;

namespace CallaZa {
	public class LightStopPayoutAction : PrioritizedTransitionAction {

		[SerializeField]
		private LightStopGamePhase LightStopPhase;
		[SerializeField]
		private Transform SpawnChipsAnchor;

		override public void DoAction() {
			int payout = LightStopPhase.FinalPayout;
			BalanceStore.Instance.Alter(payout);

			StandaloneLevelController.Instance.SpawnChipPrefabs(SpawnChipsAnchor.position, payout);
		}
	}
}

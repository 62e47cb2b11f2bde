/*
 * Credits the bowling game's payout to the balance store, spawns chips for that amount at the
 * world origin and logs a bonus-game win event.
 */
using UnityEngine;

namespace CallaZa {
	public class BowlingPayoutAction : PrioritizedTransitionAction {

		[SerializeField]
		private SlingshotBowling Bowling;

		[SerializeField]
		private Transform FlyingChipsAnchor;

		override public void DoAction() {
			int payout = Bowling.Payout;
			BalanceStore.Instance.Alter(payout);
		
			// Outside the bowler bonus game the in-level spawner is used; inside it, the main-menu
			// spawner is used.
			if(StandaloneLevelController.Instance.StandaloneBonusgameController.CheckForBonusType() != StandaloneBonusgameController.BG_TYPE.BOWLERGAME)
			{
				StandaloneLevelController.Instance.SpawnChipPrefabs(Vector3.zero, payout);
			}else{
				StandaloneLevelController.Instance.SpawnChipPrefabsMainMenu(Vector3.zero, payout);
			}

			IBackendInterface backend = BackendFactory.GetBackendInstance();
			backend.LogEvent("BonusGame", "WinAmount", null);
		}
	}
}

/*
 * Stores the payout reported during a spin and, when the spin completes with a positive amount,
 * adds it to the balance, spawns chips at an anchor and tries to show an interval ad. If an ad is
 * shown, auto-spin is stopped when that button is assigned. OnSpinStart resets the payout to zero,
 * so a spin with no payout report spawns nothing.
 */
using UnityEngine;
using Casino_BlackJack;

namespace CallaZa
{
	public class SlotPayoutChipDisplay : MonoBehaviour, SpinStartAction, PayoutAction, SpinCompleteAction, CompletableGameplayAction
	{
		[SerializeField]
		private Transform ChipPrefabAnchor;

		[SerializeField]
		AutoSpinButton AutoSpinButton;

		// State
		private int Payout;

		// Behavior
		#region SpinStartAction
		void SpinStartAction.OnSpinStart()
		{
			Payout = 0;
		}

		int SpinStartAction.Priority { get { return 0; } }
		#endregion // SpinStartAction

		#region PayoutAction
		void PayoutAction.OnPayout(int payout)
		{
			this.Payout = payout;
		}

		int PayoutAction.Priority { get { return 0; } }
		#endregion // PayoutAction

		#region SpinCompleteAction
		void SpinCompleteAction.OnSpinComplete()
		{
			// A zero or negative payout skips the balance change, the chips and the ad attempt.
			if (Payout > 0)
			{
				PayoutAndSpawnChips(Payout);
			}
		}

		int SpinCompleteAction.Priority { get { return 0; } }
		#endregion // SpinCompleteAction

		private void PayoutAndSpawnChips(int amount)
		{

			BalanceStore.Instance.Alter(amount);
			StandaloneLevelController.Instance.SpawnChipPrefabs(ChipPrefabAnchor.position, amount);

			Debug.Log("  --> Try to show Commercial AD break");

			if (IntervalAdController.ShowIntervalAd() && AutoSpinButton)
			{
				AutoSpinButton.StopAutoSpin();
			}
		}

		bool CompletableGameplayAction.Complete { get { return true; } }
	}

}

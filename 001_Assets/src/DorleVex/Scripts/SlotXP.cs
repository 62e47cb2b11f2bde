/*
 * On each spin start, passes the slot's total bet, its maximum bet and an anchor position to
 * AwardSlotXp. Awake caches the required SlotBehavior, so spins must not start before Awake has
 * run.
 */
using UnityEngine;

namespace CallaZa
{
	[RequireComponent(typeof(SlotBehavior))]
	public class SlotXP : MonoBehaviour, SpinStartAction, CompletableGameplayAction
	{
		[SerializeField]
		private Transform SpinExpAnchor;

		[SerializeField]
		private int SpinStartPriority;

		private SlotBehavior Slot;

		private void Awake()
		{
			Slot = GetComponent<SlotBehavior>();
		}

		void SpinStartAction.OnSpinStart()
		{
			AwardXp();
		}

		int SpinStartAction.Priority { get { return SpinStartPriority; } }

		private void AwardXp()
		{
			int bet = Slot.TotalBet;
			int maxBet = Slot.MaxBet;

			AwardSlotXp.AwardWithAnchor(bet, maxBet, SpinExpAnchor.position);
		}

		bool CompletableGameplayAction.Complete
		{
			get
			{
				return true;
			}
		}
	}
}

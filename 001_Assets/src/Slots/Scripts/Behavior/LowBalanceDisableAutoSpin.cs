/*
 * At each spin completion, stops auto-spin on this object's AutoSpinButton when the
 * inspector-assigned slot's total bet exceeds the stored balance; a balance exactly equal to the
 * bet keeps auto-spin running.
 */
using UnityEngine;

namespace CallaZa
{
    [RequireComponent(typeof(AutoSpinButton))]
    public class LowBalanceDisableAutoSpin : MonoBehaviour, SpinCompleteAction, CompletableGameplayAction
    {
        [SerializeField]
        private SlotBehavior Slot;

        [SerializeField]
        private int SpinCompletePriority;

        private void StopAutoSpinOnLowBalance()
        {
            if (Slot.TotalBet > BalanceStore.Instance.Balance)
            {
                GetComponent<AutoSpinButton>().StopAutoSpin();
            }
        }

        void SpinCompleteAction.OnSpinComplete()
        {
            StopAutoSpinOnLowBalance();
        }

        int SpinCompleteAction.Priority
        {
            get
            {
                return SpinCompletePriority;
            }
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

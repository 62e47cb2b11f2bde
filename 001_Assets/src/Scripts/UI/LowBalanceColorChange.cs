/*
 * Colours a TextMeshPro with the low-balance colour when the slot's total bet exceeds the stored
 * balance, and with the sufficient colour otherwise. It checks again when the balance changes,
 * when the bet changes and after each spin, subscribing on enable and unsubscribing on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CallaZa {

    [RequireComponent(typeof(TextMeshPro))]
    public class LowBalanceColorChange : MonoBehaviour, SpinCompleteAction, CompletableGameplayAction {

        // slot behavior
        [SerializeField]
        private SlotBehavior Slot;

        [SerializeField]
        private Color LowBalanceColor;

        [SerializeField]
        private Color SufficientBalanceColor;

        private TextMeshPro Text;

        void OnEnable() {
            Text = GetComponent<TextMeshPro>();
            BalanceStore.Instance.OnAlter += ChangeColorIgnoringAmount;
            Slot.OnBetChanged += ChangeColor;

            ChangeColor();
        }

        void OnDisable() {
            BalanceStore.Instance.OnAlter -= ChangeColorIgnoringAmount;
            Slot.OnBetChanged -= ChangeColor;
        }

        /// <summary>
        /// Drops the balance event's amount, since ChangeColor reads the current balance itself.
        /// </summary>
        private void ChangeColorIgnoringAmount(long amount) {
            ChangeColor();
        }

        private void ChangeColor() {
            Color newColor = SufficientBalanceColor;
            // Strictly greater: a bet equal to the balance still shows the sufficient colour.
            if (Slot.TotalBet > BalanceStore.Instance.Balance) {
                newColor = LowBalanceColor;
            }
            Text.color = newColor;
        }

        void SpinCompleteAction.OnSpinComplete() {
            ChangeColor();
        }

        int SpinCompleteAction.Priority {
            get { return 0; }
        }

        bool CompletableGameplayAction.Complete {
            get { return true; }
        }
    }
}

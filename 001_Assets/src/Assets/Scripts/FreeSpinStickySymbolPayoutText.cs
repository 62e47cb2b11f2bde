/*
 * When enabled, fills the attached text with the slot's total bet times the stuck-symbol
 * multiplier, formatted with digit grouping.
 */
using TMPro;
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(TextMeshPro))]
	public class FreeSpinStickySymbolPayoutText : MonoBehaviour {
		[SerializeField]
		private SlotBehavior Slot;
		[SerializeField]
		private StuckSymbolFreeSpinPayoutCalculation StuckSymbolPayout;


		private void OnEnable() {
			GetComponent<TextMeshPro>().text = (Slot.TotalBet * StuckSymbolPayout.StuckSymbolTotalBetMultiplier).ToString("N0");
		}
	}
}

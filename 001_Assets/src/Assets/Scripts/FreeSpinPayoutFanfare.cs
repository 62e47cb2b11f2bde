/*
 * Base payout fanfare that writes an amount with digit grouping into its text and exposes its
 * continue button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CallaZa {
	public class FreeSpinPayoutFanfare : MonoBehaviour {
		[SerializeField]
		private MultiTextMeshPro TotalPayoutText;
		[SerializeField]
		public Button ContinueButton;

		public void SetPayout(long amount) {
			TotalPayoutText.SetText(amount.ToString("N0"));
		}
	}
}

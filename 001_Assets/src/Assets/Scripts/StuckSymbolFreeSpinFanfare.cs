/*
 * Adds a stuck-symbol count to the payout fanfare; the count text is optional and is skipped when
 * unassigned.
 */
using UnityEngine;

namespace CallaZa {
	public class StuckSymbolFreeSpinFanfare : FreeSpinPayoutFanfare {
		[SerializeField]
		private MultiTextMeshPro StuckCountText;

		public void SetPayout(long totalAmount, long stuckCount) {
			SetPayout(totalAmount);
			if(StuckCountText != null)
				StuckCountText.SetText(stuckCount.ToString("N0"));
		}
	}
}

/*
 * Shows a perfect-game bowling payout: the base fanfare receives the sum, then the base and
 * blackout parts are written separately.
 */
using UnityEngine;

namespace CallaZa {
	public class PerfectGameBowlingPayoutFanfare : BowlingPayoutFanfare {
		[SerializeField]
		private MultiTextMeshPro BaseText;
		[SerializeField]
		private MultiTextMeshPro BlackoutText;

		public void SetPayout(long baseAmount, long blackoutAmount) {
			SetPayout(baseAmount + blackoutAmount);
			BaseText.SetText(baseAmount.ToString("N0"));
			BlackoutText.SetText(blackoutAmount.ToString("N0"));
		}
	}
}

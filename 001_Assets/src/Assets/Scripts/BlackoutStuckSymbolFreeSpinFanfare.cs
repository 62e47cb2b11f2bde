/*
 * Shows a free-spin payout split into base and blackout parts: the summed total and stuck count go
 * through the base fanfare, then each part gets its own text.
 */
using UnityEngine;

namespace CallaZa {
	public class BlackoutStuckSymbolFreeSpinFanfare : StuckSymbolFreeSpinFanfare {
		[SerializeField]
		private MultiTextMeshPro BaseText;
		[SerializeField]
		private MultiTextMeshPro BlackoutText;

		public void SetPayout(long baseAmount, long blackoutAmount, int stuckCount) {
			SetPayout(baseAmount + blackoutAmount, stuckCount);
			BaseText.SetText(baseAmount.ToString("N0"));
			BlackoutText.SetText(blackoutAmount.ToString("N0"));
		}
	}
}

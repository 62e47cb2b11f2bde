using System.Collections.Generic;

namespace CallaZa {
	///<summary>The payout at the end of the free spins, and the fanfare that shows it.</summary>
	public interface FreeSpinPayoutCalculation {
		FreeSpinPayoutFanfare PayoutFanfare { get; }
		int Calculate();
		void AddAnalyticsPayoutProperties(Dictionary<string, string> props);
	}
}

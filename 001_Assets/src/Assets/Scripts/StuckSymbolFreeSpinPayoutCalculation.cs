/*
 * Computes the free-spins payout from stuck symbols. Each stuck symbol pays the total bet times
 * StuckSymbolTotalBetMultiplier. When the stuck count equals every visible reel position, a
 * blackout bonus of the total bet times BlackoutBonusTotalBetMultiplier is added. Calculate also
 * fills in the matching fanfare and keeps it in PayoutFanfare for later display.
 */
using System;
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(StickySymbol), typeof(SlotBehavior))]
	public class StuckSymbolFreeSpinPayoutCalculation : MonoBehaviour, FreeSpinPayoutCalculation, StuckSymbolPayoutProperties {
		[SerializeField]
		public float StuckSymbolTotalBetMultiplier;
		[SerializeField]
		public float BlackoutBonusTotalBetMultiplier;
		[SerializeField]
		private StuckSymbolFreeSpinFanfare BaseFanfare;
		[SerializeField]
		private BlackoutStuckSymbolFreeSpinFanfare BlackoutFanfare;

		public FreeSpinPayoutFanfare PayoutFanfare { get; private set; }

		private SlotBehavior Slot;
		private StickySymbol StickySymbol;

		private int BlackoutBonus {
			get { return (int)(Slot.TotalBet * BlackoutBonusTotalBetMultiplier); }
		}

		private void Awake() {
			Slot = GetComponent<SlotBehavior>();
			StickySymbol = GetComponent<StickySymbol>();
		}

		public int Calculate() {
			int stuck = StickySymbol.StuckCount;
			// Every position pays the same, so one PayoutForPosition call multiplied by the count
			// covers all of them; for example, 8 stuck symbols at a 2.5 multiplier on a 100 bet
			// give 8 * 250 = 2000.
			int payout = stuck * PayoutForPosition(0, 0);
			int visibleSymbols = 0;
			Array.ForEach(Slot.GetComponent<SlotConfig>().Config.VisibleReelSymbols, vis => visibleSymbols += vis);
			if(stuck == visibleSymbols) {
				int blackoutPayout = BlackoutBonus;
				BlackoutFanfare.SetPayout(payout, blackoutPayout, stuck);
				PayoutFanfare = BlackoutFanfare;
				payout += blackoutPayout;
			} else {
				BaseFanfare.SetPayout(payout, stuck);
				PayoutFanfare = BaseFanfare;
			}
			return payout;
		}

		void FreeSpinPayoutCalculation.AddAnalyticsPayoutProperties(System.Collections.Generic.Dictionary<string, string> props) {
			props.Add("total-stuck", StickySymbol.StuckCount.ToString());
		}

		public int PayoutForPosition(int col, int row) {
			return (int)(StuckSymbolTotalBetMultiplier * Slot.TotalBet);
		}
    }
}

/*
 * Immutable record of one winning line: the pay line, its symbols, the symbol that paid, how many
 * matched, from which side (Left or Right) and the payout amount.
 */
namespace TorvoNo {
	public class WinLine {
		public readonly PayLine PayLine;
		public readonly Symbol[] PayLineSymbols;
		public readonly Symbol PayingSymbol;
		public readonly int MatchCount;
		public readonly WinLine.Match MatchDirection;
		public readonly int Payout;

		public WinLine(PayLine payLine, Symbol[] payLineSymbols, Symbol payingSymbol, int matchCount, WinLine.Match matchDirection, int payout) {
			this.PayLine = payLine;
			PayLineSymbols = payLineSymbols;
			PayingSymbol = payingSymbol;
			MatchCount = matchCount;
			MatchDirection = matchDirection;
			Payout = payout;
		}

		public enum Match {
			Left,
			Right
		}
	}
}

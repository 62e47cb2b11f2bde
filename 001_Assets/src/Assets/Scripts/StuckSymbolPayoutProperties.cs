namespace CallaZa {
	///<summary>What a stuck symbol pays at a position.</summary>
	public interface StuckSymbolPayoutProperties {
		/// <summary>
		/// Arguments are column first, then row.
		/// </summary>
		int PayoutForPosition(int col, int row);
	}
}

namespace CallaZa {
	///<summary>Run by the slot when a reel lands, with the symbols it stopped on.</summary>
	public interface ReelLandedAction {
		int Priority { get; }
		void OnReelLanded(int reel, TorvoNo.Symbol[] symbols, bool slammed);
	}
}

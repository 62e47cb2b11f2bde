namespace CallaZa {
	///<summary>Run by the slot when a reel has finished spinning, its bounce included.</summary>
	public interface ReelSpinCompleteAction {
		int Priority { get; }
		void OnReelSpinComplete(int reel, TorvoNo.Symbol[] symbols, bool slammed);
	}
}

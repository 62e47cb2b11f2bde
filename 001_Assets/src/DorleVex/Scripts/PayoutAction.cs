namespace CallaZa {
	///<summary>Run by the slot with the payout of a spin; the slot waits until it is Complete.</summary>
	public interface PayoutAction : CompletableGameplayAction {
		int Priority { get; }
		void OnPayout(int payout);
	}
}

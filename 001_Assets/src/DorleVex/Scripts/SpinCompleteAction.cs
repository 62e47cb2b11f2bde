namespace CallaZa {
	///<summary>Run by the slot when a spin is over; the slot waits until it is Complete.</summary>
	public interface SpinCompleteAction : CompletableGameplayAction {
		int Priority { get; }
		void OnSpinComplete();
	}
}

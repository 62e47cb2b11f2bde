namespace CallaZa {
	///<summary>Run by the slot before a phase transition; the slot waits until it is Complete.</summary>
	public interface TransitionPendingAction : CompletableGameplayAction {
		int Priority { get; }
		void OnTransitionPending();
	}
}

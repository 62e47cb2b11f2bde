namespace CallaZa {
	///<summary>Run by the slot when a phase transition back to it is complete.</summary>
	public interface TransitionCompleteAction {
		int Priority { get; }
		void OnTransitionComplete();
	}
}

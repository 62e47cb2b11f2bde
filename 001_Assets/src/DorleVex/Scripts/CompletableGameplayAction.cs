namespace CallaZa {
	///<summary>A gameplay action the slot waits on until it is Complete.</summary>
	public interface CompletableGameplayAction {
		bool Complete { get; }
	}
}

namespace CallaZa {
	///<summary>Holds the evaluation of a spin's wins until it is Complete.</summary>
	public interface DelayPostSpinAction : CompletableGameplayAction {
		int Priority { get; }
	}
}

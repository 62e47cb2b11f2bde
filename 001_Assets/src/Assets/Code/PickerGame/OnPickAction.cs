namespace CallaZa {
	///<summary>Run when the player picks an option, with its index and value.</summary>
	public interface OnPickAction {
		int Priority { get; }
		void OnPick(int picked, PickerOption option, int value);
	}
}

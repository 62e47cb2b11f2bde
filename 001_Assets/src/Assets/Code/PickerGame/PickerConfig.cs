namespace CallaZa {
	///<summary>How many picks the player has and what the options hold.</summary>
	public interface PickerConfig {
		int NumPicks { get; }
		void FillOptionValues(int[] values);
	}
}

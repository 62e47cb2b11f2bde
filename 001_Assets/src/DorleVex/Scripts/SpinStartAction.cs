namespace CallaZa {
	///<summary>Run by the slot when a spin starts, highest Priority first.</summary>
	public interface SpinStartAction {
		int Priority { get; }
		void OnSpinStart();
	}
}

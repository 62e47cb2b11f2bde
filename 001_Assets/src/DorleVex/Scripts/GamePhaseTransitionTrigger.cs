namespace CallaZa {
	///<summary>Checked by the slot at the end of a spin: when Ready, it makes the transition to another game phase.</summary>
	public interface GamePhaseTransitionTrigger {
		int Priority { get; }
		bool Ready { get; }
		void Transition();
	}
}

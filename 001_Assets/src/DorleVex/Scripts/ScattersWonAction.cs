using System.Collections.Generic;

namespace CallaZa {
	///<summary>Run by the slot with the scatter wins of a spin; the slot waits until it is Complete.</summary>
	public interface ScattersWonAction : CompletableGameplayAction {
		int Priority { get; }
		void OnScattersWon(List<TorvoNo.ScatterWin> scatterWins);
	}
}

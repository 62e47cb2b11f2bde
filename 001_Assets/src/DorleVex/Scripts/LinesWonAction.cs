using System.Collections.Generic;

namespace CallaZa {
	///<summary>Run by the slot with the line wins of a spin; the slot waits until it is Complete.</summary>
	public interface LinesWonAction : CompletableGameplayAction {
		int Priority { get; }
		void OnLinesWon(List<TorvoNo.WinLine> winLines);
	}
}

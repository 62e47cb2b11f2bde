using UnityEngine;

namespace CallaZa {
	///<summary>Run when a symbol is spawned to fly from one window position to another.</summary>
	public interface SymbolSpawnedAction {
		/// <summary>
		/// startPos and endPos are where the flight of symbol begins and ends.
		/// </summary>
		void OnSymbolSpawned(GameObject symbol, TorvoNo.WindowPosition startPos, TorvoNo.WindowPosition endPos);
	}
}

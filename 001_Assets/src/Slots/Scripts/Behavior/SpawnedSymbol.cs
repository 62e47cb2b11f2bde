namespace CallaZa {
	///<summary>A spawned symbol, Ready once it has finished flying.</summary>
	public interface SpawnedSymbol {
		/// <summary>
		/// False while the symbol is still flying.
		/// </summary>
		bool Ready { get; }
	}
}

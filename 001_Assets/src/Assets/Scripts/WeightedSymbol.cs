/*
 * Immutable pairing of a symbol with an integer weight.
 */
namespace TorvoNo {
	public class WeightedSymbol {
		public readonly Symbol Symbol;
		public readonly int Weight;

		public WeightedSymbol(Symbol symbol, int weight) {
			this.Symbol = symbol;
			Weight = weight;
		}
	}
}

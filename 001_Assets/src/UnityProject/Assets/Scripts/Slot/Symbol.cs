/*
 * A slot symbol: its id, wild and scatter flags, its payout for a match count, and matching
 * against another symbol.
 */
namespace TorvoNo {
	public interface Symbol {
		uint Id { get; }
		bool IsWild { get; }
		bool IsScatter { get; }
		Payout PayoutForMatchCount(uint matchCount);
		bool Matches(Symbol other);
	}
}

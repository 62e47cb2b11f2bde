/*
 * Basic slot symbols and their matching rules: each symbol keeps an id and a payout table looked
 * up by match count. Plain symbols match the same id or a wild that accepts them, scatters match
 * only their own id, and wilds match anything that is not a scatter.
 */
using System;

namespace TorvoNo {
	public class StandardSymbol : Symbol {
		readonly uint Index;
		readonly Payout[] Payouts;

		public StandardSymbol(uint index, Payout[] payouts) {
			Index = index;
			Payouts = payouts;
		}

		public uint Id {
			get {
				return Index;
			}
		}

		public virtual bool IsWild {
			get {
				return false;
			}
		}

		public virtual bool IsScatter {
			get {
				return false;
			}
		}

		public Payout PayoutForMatchCount(uint matchCount) {
			// Returns the first payout whose MatchCount equals the argument, or the default Payout
			// value when none does.
			return Array.Find(Payouts, (p) => p.MatchCount == matchCount);
		}

		public virtual bool Matches(Symbol other) {
			// Asking the wild to match this lets the wild decide; StandardWildSymbol accepts
			// anything but a scatter, so a plain symbol matches it.
			return Id == other.Id || (other.IsWild && other.Matches(this));
		}
	}

	public class StandardScatterSymbol : StandardSymbol {
		public StandardScatterSymbol(uint index, Payout[] payouts) : base(index, payouts) { }

		public override bool IsScatter {
			get {
				return true;
			}
		}

		public override bool Matches(Symbol other) {
			return Id == other.Id;
		}
	}

	public class StandardWildSymbol : StandardSymbol {
		public StandardWildSymbol(uint index, Payout[] payouts) : base(index, payouts) { }

		public override bool IsWild {
			get {
				return true;
			}
		}

		public override bool Matches(Symbol other) {
			return (!other.IsScatter);
		}
	}
}

/*
 * Holds the editor-serializable slot setup (symbols, reels, pay lines and payouts in flat arrays)
 * and converts it into immutable engine objects for play. ToPlayableSlot drives the conversion:
 * each reel entry looks its symbol up by index in the shared symbol array, and pay lines get ids
 * from their order. The visible-count and offset arrays are cloned, so later edits to the
 * serialized data don't reach the engine.
 */
using UnityEngine;

namespace CallaZa {
	[System.Serializable]
	public class Anticipation {
		public GameObject Prefab;
		public float Duration;
		public float Speedup;
		public int ReelIndex;
	}

	[System.Serializable]
	public class Bet {
		public int Lines;
		public int LineBet;
	}

	[System.Serializable]
	public class Payout {
		public uint MatchCount;
		public int PayoutMultiplier;
		public string AnimationTrigger;

		public TorvoNo.Payout ToImmutable() {
			return new TorvoNo.Payout(MatchCount, PayoutMultiplier, AnimationTrigger);
		}
	}

	[System.Serializable]
	public class WeightedSymbol {
		public uint SymbolId;
		public int Weight;
	}

	[System.Serializable]
  public class Symbol {
    public GameObject Prefab;
		public bool IsWild;
		public bool IsScatter;
		public Payout[] Payouts;

		public TorvoNo.Symbol ToImmutableWithId(uint id) {
			// Scatter is tested before wild, so a symbol with both flags becomes a scatter.
			if (IsScatter) {
				return new TorvoNo.StandardScatterSymbol(id, ToImmutable(Payouts));
			} else if (IsWild) {
				return new TorvoNo.StandardWildSymbol(id, ToImmutable(Payouts));
			} else {
				return new TorvoNo.StandardSymbol(id, ToImmutable(Payouts));
			}
		}

		private static TorvoNo.Payout[] ToImmutable(Payout[] ps) {
			return System.Array.ConvertAll(ps, p => p.ToImmutable());
		}
  }

	/**
	 * The unity editor can't serialize two-dimensional arrays,  so the Slot object
	 * contains one-dimensional arrays of Reel objects which themselves contain
	 * one-dimensional arrays of WeightedSymbols
	 */
	[System.Serializable]
	public class Reel {
		public WeightedSymbol[] WeightedSymbols;
		public ReelBehavior Behavior;
	
		public TorvoNo.Reel ToImmutableWithSymbols(Symbol[] symbols) {
			// SymbolId serves both as the index into symbols and as the engine symbol's id, so it
			// must be below symbols.Length. Each entry builds its own immutable symbol.
			TorvoNo.WeightedSymbol[] converted = System.Array.ConvertAll(
				WeightedSymbols,
				s => new TorvoNo.WeightedSymbol(symbols[s.SymbolId].ToImmutableWithId(s.SymbolId), s.Weight));
			return new TorvoNo.Reel(converted);
		}
	}

	[System.Serializable]
	public class PayLine {
		public int[] WindowOffsets;
		public bool PaysLeft;
		public bool PaysRight;
		public GameObject Object;

		public TorvoNo.PayLine ToImmutableWithId(uint id) {
			// The clone gives the engine its own offsets array, independent of the serialized one.
			int[] windowOffsets = (int[])WindowOffsets.Clone();
			return new TorvoNo.PayLine(id, windowOffsets, PaysLeft, PaysRight);
		}
	}

	[System.Serializable]
	public class SpinsPerMatch {
		public int MatchCount;
		public int Spins;
	}

	[System.Serializable]
	public class Slot {
		public int[]         VisibleReelSymbols;
		public PayLine[]     PayLines;
		public Reel[]        Reels;

		public TorvoNo.Slot ToPlayableSlot(TorvoNo.IRandomInt rng, Symbol[] symbols) {
			return new TorvoNo.Slot(ImmutableReelsWithSymbols(symbols), ImmutablePayLines(),
				(int[])VisibleReelSymbols.Clone(), rng);
		}

		private TorvoNo.Reel[] ImmutableReelsWithSymbols(Symbol[] symbols) {
			return System.Array.ConvertAll(Reels, r => r.ToImmutableWithSymbols(symbols));
		}

		private TorvoNo.PayLine[] ImmutablePayLines() {
			uint id = 0;
			// ConvertAll visits pay lines in order and the captured counter increments once per
			// call, so ids run 0, 1, 2 in array order.
			return System.Array.ConvertAll(PayLines, p => p.ToImmutableWithId(id++));
		}
	}

} // CallaZa

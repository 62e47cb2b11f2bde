/*
 * Slot engine core: immutable reels, pay lines and payouts, plus a Slot that picks one weighted
 * random stop per reel. Each stop yields that reel's visible window of symbols, wrapping past the
 * end of the strip. The constructor checks reel and pay-line shapes against the per-reel window
 * sizes. SetNextSpinResult or SetNextSpintResultToSymbol can queue one set of stops, which the
 * next Spin consumes and clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorvoNo {

	public class SpinResult {

		public readonly int Lines;
		public readonly int LineBet;
		public readonly int[] Stops;
		public readonly Symbol[][] Symbols;

		public SpinResult(int lines, int lineBet, int[] stops, Symbol[][] symbols) {
			Lines = lines;
			LineBet = lineBet;
			Stops = stops;
			Symbols = symbols;
		}

	}

	public class PayLine {
		public readonly uint Id;
		public readonly int[] WindowOffsets;
		public readonly bool PaysLeft;
		public readonly bool PaysRight;

		public PayLine(uint id, int[] windowOffsets, bool paysLeft, bool paysRight) {
			Id = id;
			WindowOffsets = windowOffsets;
			PaysLeft = paysLeft; PaysRight = paysRight;
		}
	}

	public class Payout {
		public readonly uint MatchCount;
		public readonly int PayoutMultiplier;
		public readonly int AnimationTrigger;

		public Payout(uint matchCount, int payoutMultiplier, string animationTrigger) {
			MatchCount = matchCount;
			PayoutMultiplier = payoutMultiplier;
			// A null trigger leaves AnimationTrigger at 0; otherwise the name is stored as its
			// Animator hash.
			if (animationTrigger != null) {
				AnimationTrigger = Animator.StringToHash(animationTrigger);
			}
		}
	}

	public class SystemRandom : IRandomInt {
		public int Next(int exclusiveMax) { return Rng.Next(exclusiveMax); }
		/// <summary>
		/// One static generator is shared by every SystemRandom instance; Next returns a value from
		/// 0 to exclusiveMax minus 1.
		/// </summary>
		private static readonly System.Random Rng = new System.Random();
	}

	public class Reel {
		public readonly WeightedSymbol[] WeightedSymbols;
		public readonly int TotalWeight;

		public Reel(WeightedSymbol[] weightedSymbols) {
			WeightedSymbols = weightedSymbols;
			int sum = 0;
			// TotalWeight is the sum of all symbol weights, the range a stop roll is drawn from.
			Array.ForEach(WeightedSymbols, ws => sum += ws.Weight);
			TotalWeight = sum;
		}
	}

	public class ScatterWin {
		public readonly Symbol Symbol;
		public readonly List<WindowPosition> Positions;
		public readonly int PayoutAmount;
		public readonly Payout Payout;

		public ScatterWin(Symbol payingSymbol, List<WindowPosition> positions, int payoutAmount,
			Payout payout) {
			Symbol = payingSymbol;
			Positions = positions;
			PayoutAmount = payoutAmount;
			Payout = payout;
		}
	}

	public class Slot {
		private readonly IRandomInt Rng;
		private readonly int[] TotalReelWeights;

		public readonly int[] VisibleReelSymbols;
		private readonly Reel[] Reels;
		public readonly PayLine[] PayLines;

		public Slot(Reel[] reels, PayLine[] payLines, int[] panes, IRandomInt rng) {
			ValidateReelsMatchPanes(reels, panes);
			ValidatePaylinesMatchPanes(payLines, panes);
			Reels = reels;
			VisibleReelSymbols = panes;
			PayLines = payLines;
			Rng = rng;
		}

		public int LineBet { get; set; }
		public int Lines { get; set; }
		public int TotalBet { get { return LineBet * Lines; } }

		/// <summary>
		/// The bet arguments are only recorded in the result; stops and symbols do not depend on
		/// them.
		/// </summary>
		public SpinResult Spin(int lines, int lineBet) {
			int[] stops = RandomStops();
			Symbol[][] symbols = SymbolsFromStops(stops);
			return new SpinResult(lines, lineBet, stops, symbols);
		}

		#region stop and symbol determination

		private int[] RandomStops() {
			// Queued stops are used only if there is exactly one per reel, and they are cleared so
			// that only the next spin uses them.
			if (debugStops != null && debugStops.Count == Reels.GetLength(0)) {
				int[] rStops = debugStops.ToArray();
				debugStops.Clear();
				return rStops;
			}
			return Array.ConvertAll(Reels, GetWeightedRandomStopFromReel);
		}
		private List<int> debugStops;

		private int GetWeightedRandomStopFromReel(Reel reel) {
			// Cumulative weights pick the stop. Weights 2, 5, 3 give a total of 10, so rolls 0–1
			// return 0, rolls 2–6 return 1 and rolls 7–9 return 2. A zero-weight symbol is never
			// chosen.
			int roll = Rng.Next(reel.TotalWeight);

			WeightedSymbol[] symbols = reel.WeightedSymbols;
			int sum = 0;
			for (int i = 0; i < symbols.Length; ++i) {
				sum += symbols[i].Weight;
				if (sum > roll) { return i; }
			}
			throw new ArgumentOutOfRangeException();
		}

		private Symbol[][] SymbolsFromStops(int[] stops) {
			Symbol[][] reelSymbols = new Symbol[stops.Length][];

			for (uint reelIndex = 0; reelIndex < reelSymbols.Length; ++reelIndex) {
				WeightedSymbol[] weightedSymbols = Reels[reelIndex].WeightedSymbols;
				int stop = stops[reelIndex];
				// The window may run past the end of the strip and wrap to its start. With 10
				// symbols, stop 8 and 3 visible, symbolsToEnd is 2, firstChunk is 2 and
				// secondChunk is 1, giving indices 8, 9, 0. With stop 2, secondChunk is 0.
				int symbolsToEnd = weightedSymbols.Length - stop;
				int visibleSymbols = VisibleReelSymbols[reelIndex];
				int firstChunk = Math.Min(visibleSymbols, symbolsToEnd);
				int secondChunk = Math.Max(symbolsToEnd, visibleSymbols) - symbolsToEnd;

				Symbol[] panes = reelSymbols[reelIndex] = new Symbol[visibleSymbols];
				for (uint i = 0; i < firstChunk; ++i) {
					panes[i] = weightedSymbols[stop + i].Symbol;
				}
				for (uint i = 0; i < secondChunk; ++i) {
					panes[firstChunk + i] = weightedSymbols[i].Symbol;
				}
			}
			return reelSymbols;
		}
		#endregion

		private static void ValidateReelsMatchPanes(Reel[] reels, int[] panes) {
			RequireSameLength(reels, panes);
			// Each reel must show at least one symbol and no more than it holds, which keeps the
			// wrapped window from repeating a position.
			RequireTrueForAllPairwise(reels, panes, (r, p) => p > 0 && p <= r.WeightedSymbols.Length);
		}

		private static void ValidatePaylinesMatchPanes(PayLine[] payLines, int[] panes) {
			Array.ForEach(payLines, pl => {
				RequireSameLength(pl.WindowOffsets, panes);
				// Each pay line needs one offset per reel, and each offset must be below that
				// reel's visible count.
				RequireTrueForAllPairwise(pl.WindowOffsets, panes, (w, p) => w < p);
			});
		}

		private delegate bool PairPredicate<T, U>(T t, U u);

		private static void RequireTrueForAllPairwise<T, U>(T[] ts, U[] us, PairPredicate<T, U> cmp) {
			for (uint i = 0; i < ts.Length; ++i) {
				if (!cmp(ts[i], us[i])) {
					throw new ArgumentException();
				}
			}
		}

		private static void RequireSameLength<T, U>(T[] ts, U[] us) {
			if (ts.Length != us.Length) {
				throw new ArgumentException();
			}
		}

		/// <summary>
		/// Queues, for each reel, the first stop whose symbol Id equals ID. Reels lacking that
		/// symbol get -1, which SetNextSpinResult replaces with a random stop.
		/// </summary>
		public void SetNextSpintResultToSymbol(int ID) {

			List<int> temp = new List<int>();

			foreach(Reel reel in Reels) { // All reels

				int position = -1;

				for ( int i = 0; i < reel.WeightedSymbols.Length; ++i ) {
					WeightedSymbol symbol = reel.WeightedSymbols [ i ];

					if(symbol.Symbol.Id == ID) {
						position = i;
						break;
					}
				}

				temp.Add(position);
			}

			SetNextSpinResult(temp.ToArray());
		}

		public void SetNextSpinResult(int[] stopPositions) {
			if (debugStops == null) {
				debugStops = new List<int>();
			}
			debugStops.Clear();

			// A null array counts as empty, so every reel gets a random stop.
			int populatedLength = stopPositions == null ? 0 : stopPositions.GetLength(0);

			int reelsLength = Reels.GetLength(0);
			for (int i = 0; i < reelsLength; i++) {
				// Missing or out-of-range entries fall back to a weighted random stop, so the
				// queue always holds one stop per reel and the next spin uses it.
				if (i < populatedLength && stopPositions[i] >= 0 && stopPositions[i] < Reels[i].WeightedSymbols.GetLength(0)) {
					debugStops.Add(stopPositions[i]);
				} else {
					debugStops.Add(GetWeightedRandomStopFromReel(Reels[i]));
				}
			}
		}
	}

	public class SymbolIdComparer : IComparer<Symbol>
	{
		public static readonly IComparer<Symbol> INSTANCE = new SymbolIdComparer();

		public int Compare(Symbol x, Symbol y) {
			return x.Id.CompareTo(y.Id);
		}
	}

} // TorvoNo

/*
 * Runs one slot machine scene. Awake builds a playable Slot from the attached SlotConfig, gathers
 * the gameplay action and transform components under this object, sorts each group by descending
 * Priority and instantiates symbol objects for each reel. ValidateBetAndSpin lowers the bet until
 * the balance covers it, charges it and calls Spin. Spin asks Slot for a SpinResult, stores its
 * stops as the current offsets and starts the reel animations. Reels report back through
 * MarkReelLanded and MarkReelSpinComplete, and when the last spinning reel finishes, a coroutine
 * works out scatter and payline wins and runs each action group in turn. CanSpin stays false from
 * Spin until that coroutine ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using TorvoNo;

namespace CallaZa
{
	/// <summary>
	/// Acts as the aggregate behavior of a Slot machine,
	/// facilitating gameplay between the player and the
	/// engine.  A SlotBehavior must contain the following
	/// components, which it will cache references
	/// to at startup time.
	/// 
	/// 1. A SlotConfig that contains the state
	/// 	of the slot, which it will use to produce
	/// 	a playable Slot instance with the supplied IRandom.
	/// 
	/// 2. A PayLineAnimator, used for displaying visible
	/// 	PayLines by number of wagered Lines.
	/// 
	/// </summary>
	[RequireComponent(typeof(SlotConfig))]
	public class SlotBehavior : GamePhase
	{
		/// <summary>
		/// Raised with no arguments after AdjustTotalBet has pushed a new line count and line bet
		/// into Slot and updated the total bet text.
		/// </summary>
		public delegate void BetChanged();

		[SerializeField]
		private TextMeshPro TotalBetText;

		[SerializeField]
		private RectTransform SlotWindow;

		[SerializeField]
		private Symbol[] Symbols;

		[SerializeField]
		private int[] StartingOffsets;

		[SerializeField]
		private Bet[] Bets;

		[SerializeField]
		private float InterReelSlamDelay;

		// Configuration
		private Slot SlotConfig;

		// Caches
		private PayLineAnimator PayLineAnim;

		/// <summary>
		/// One ReelBehavior per reel, taken from SlotConfig.Reels in the same order, so index i
		/// here is column i in every other per-reel array.
		/// </summary>
		private ReelBehavior[] CachedReels;
		/// <summary>
		/// For each reel, one instance per weighted symbol followed by copies of the first
		/// visible-count weighted symbols; a window row is read at index offset + row, so the
		/// copies cover windows that run past the end of the strip.
		/// </summary>
		private GameObject[][] CachedSymbols;
		/// <summary>
		/// Indexed [col][row] and all null at creation; SymbolForPosition returns a non-null entry
		/// here in place of the cached symbol.
		/// </summary>
		private GameObject[][] OverrideSymbols;

		/// <summary>
		/// Sorted by descending Priority in Awake, so Spin and OnSpinAnimationsComplete call them
		/// in that order.
		/// </summary>
		private PrioritizedSpinResultTransform[] ResultTransforms;
		/// <summary>
		/// Checked in priority order after each spin, and only the first one reporting Ready
		/// transitions.
		/// </summary>
		private GamePhaseTransitionTrigger[] GamePhaseTriggers;

		private SpinStartAction[] SpinStartActions;
		private ReelLandedAction[] ReelLandedActions;
		private ReelSpinCompleteAction[] ReelSpinCompleteActions;
		private ScattersWonAction[] ScattersWonActions;
		private LinesWonAction[] LinesWonActions;
		private PayoutAction[] PayoutActions;
		private DelayPostSpinAction[] DelayPostSpinActions;
		private SpinCompleteAction[] SpinCompleteActions;
		private TransitionPendingAction[] TransitionPendingActions;
		private TransitionCompleteAction[] TransitionCompleteActions;

		// State
		private IEnumerator TotalBetChange = Coroutines.NoOp();

		/// <summary>
		/// Stop offset per reel; replaced by SpinResult.Stops on each Spin and by a clone of
		/// StartingOffsets on reset.
		/// </summary>
		private int[] CurrentOffsets;
		/// <summary>
		/// Index of the highest-numbered reel that started spinning in the last spin; its
		/// completion report is what ends the spin.
		/// </summary>
		private int LastSpinningReelIndex = 0;

		public bool CanSpin { get; private set; }

		private int currentBet;
		/// <summary>
		/// Reused for every spin analytics event and cleared before each use.
		/// </summary>
		private Dictionary<string, string> eventParams = new Dictionary<string, string>();

		public TorvoNo.Slot Slot;
		/// <summary>
		/// Result of the last Slot.Spin; the reel callbacks and the payout coroutine read it, so it
		/// must be set before StartSpinAnimations.
		/// </summary>
		private SpinResult LastSpin;

		public event BetChanged OnBetChanged;

		private int CurrentBet
		{
			get
			{
				return currentBet;
			}
			set
			{
				// Out-of-range indices are ignored, so BetUp at the last entry or BetDown at 0
				// does nothing; for example, with three Bets, index 3 is dropped and currentBet
				// stays 2.
				if (value < 0 || value >= Bets.Length)
				{
					return;
				}

				// Stopping the previous adjustment first keeps its delayed HidePayLines from
				// hiding the newly shown lines early.
				StopCoroutine(TotalBetChange);

				// StartCoroutine runs AdjustTotalBet synchronously up to its first yield, so
				// Slot.Lines and Slot.LineBet already hold the new bet when this setter returns;
				// ValidateBetAndSpin depends on that.
				StartCoroutine(TotalBetChange = AdjustTotalBet(Bets[currentBet = value]));
			}
		}

		public Transform Window { get { return SlotWindow; } }
		public ReelBehavior[] Reels { get { return CachedReels; } }

		private void Awake()
		{
			// Access required components
			SlotConfig = GetComponent<SlotConfig>().Config;

			// Generate the playing slot backing class
			Slot = SlotConfig.ToPlayableSlot(new SystemRandom(), Symbols);

			// Must be on this same GameObject; HidePayLines and AdjustTotalBet call it without a
			// null check.
			PayLineAnim = GetComponent<PayLineAnimator>();
			// GetComponentsInChildren includes components on this GameObject as well as on its
			// children.
			ResultTransforms = GetComponentsInChildren<PrioritizedSpinResultTransform>();

			SpinStartActions = GetComponentsInChildren<SpinStartAction>();
			ReelLandedActions = GetComponentsInChildren<ReelLandedAction>();
			ReelSpinCompleteActions = GetComponentsInChildren<ReelSpinCompleteAction>();
			ScattersWonActions = GetComponentsInChildren<ScattersWonAction>();
			LinesWonActions = GetComponentsInChildren<LinesWonAction>();
			PayoutActions = GetComponentsInChildren<PayoutAction>();
			DelayPostSpinActions = GetComponentsInChildren<DelayPostSpinAction>();
			SpinCompleteActions = GetComponentsInChildren<SpinCompleteAction>();
			GamePhaseTriggers = GetComponentsInChildren<GamePhaseTransitionTrigger>();
			TransitionPendingActions = GetComponentsInChildren<TransitionPendingAction>();
			TransitionCompleteActions = GetComponentsInChildren<TransitionCompleteAction>();

			// Resort by Priority
			Array.Sort(ResultTransforms,
				(PrioritizedSpinResultTransform l, PrioritizedSpinResultTransform r) =>
				{
					// Comparing r to l sorts in descending order: priorities 1, 5, 3 become 5, 3,
					// 1, so higher Priority runs first. Each list below uses the same comparer.
					return r.Priority.CompareTo(l.Priority);
				});

			Array.Sort(SpinStartActions,
				(SpinStartAction l, SpinStartAction r) =>
				{
					return r.Priority.CompareTo(l.Priority);
				});

			Array.Sort(ReelLandedActions,
				(ReelLandedAction l, ReelLandedAction r) =>
				{
					return r.Priority.CompareTo(l.Priority);
				});

			Array.Sort(ReelSpinCompleteActions,
				(ReelSpinCompleteAction l, ReelSpinCompleteAction r) =>
				{
					return r.Priority.CompareTo(l.Priority);
				});

			Array.Sort(ScattersWonActions,
				(ScattersWonAction l, ScattersWonAction r) =>
				{
					return r.Priority.CompareTo(l.Priority);
				});

			Array.Sort(LinesWonActions,
				(LinesWonAction l, LinesWonAction r) =>
				{
					return r.Priority.CompareTo(l.Priority);
				});

			Array.Sort(PayoutActions,
				(PayoutAction l, PayoutAction r) =>
				{
					return r.Priority.CompareTo(l.Priority);
				});

			Array.Sort(DelayPostSpinActions,
				(DelayPostSpinAction l, DelayPostSpinAction r) =>
				{
					return r.Priority.CompareTo(l.Priority);
				});

			Array.Sort(SpinCompleteActions,
				(SpinCompleteAction l, SpinCompleteAction r) =>
				{
					return r.Priority.CompareTo(l.Priority);
				});

			Array.Sort(GamePhaseTriggers,
				(GamePhaseTransitionTrigger l, GamePhaseTransitionTrigger r) =>
				{
					return r.Priority.CompareTo(l.Priority);
				});

			Array.Sort(TransitionPendingActions,
				(TransitionPendingAction l, TransitionPendingAction r) =>
				{
					return r.Priority.CompareTo(l.Priority);
				});

			Array.Sort(TransitionCompleteActions,
				(TransitionCompleteAction l, TransitionCompleteAction r) =>
				{
					return r.Priority.CompareTo(l.Priority);
				});

			// Reels must be cached before ResetToStartingSymbols and BetMax, and CurrentOffsets
			// must exist before OnEnable calls ShowCurrentSymbols.
			CreateAndCacheReels();
			ResetToStartingSymbols();

			// Starts at the last Bets entry; ValidateBetAndSpin steps it down if the balance can't
			// cover it.
			BetMax();
		}

		private void OnEnable()
		{
			// Re-enabling the phase stops symbol animations and redraws the reels at
			// CurrentOffsets, then fires the transition-complete actions one second later.
			StopSymbolAnimations();
			ShowCurrentSymbols();

			StartCoroutine(OnTransitionCompleteAction());

			// Set at once, without waiting for the delayed transition-complete actions.
			CanSpin = true;
		}

		private IEnumerator OnTransitionCompleteAction()
		{
			yield return new WaitForSeconds(1.0f);
			foreach (TransitionCompleteAction tca in TransitionCompleteActions)
			{
				tca.OnTransitionComplete();
			}
		}

		private void CreateAndCacheReels()
		{
			// Advanced inside the ConvertAll lambda, which runs once per reel in order, so it
			// tracks the index of the reel being converted.
			int reelIndex = 0;

			Reel[] reels = SlotConfig.Reels;
			CachedReels = new ReelBehavior[reels.Length];
			CachedSymbols = Array.ConvertAll(reels,
				(Reel r) =>
				{
					CachedReels[reelIndex] = r.Behavior;

					int visibleCount = SlotConfig.VisibleReelSymbols[reelIndex];
					int offset = r.WeightedSymbols.Length;
					GameObject[] objects = new GameObject[offset + visibleCount];

					reelIndex++;

					for (int i = 0; i < offset; i++)
					{
						// Strip part: one object per weighted symbol, at the same index.
						objects[i] = Instantiate(Symbols[r.WeightedSymbols[i].SymbolId].Prefab);
					}

					for (uint i = 0; i < visibleCount; i++)
					{
						// Tail part reuses weighted symbols 0 to visibleCount-1; for example, a
						// strip of 10 with 3 visible yields 13 objects whose last three show
						// symbols 0, 1 and 2.
						objects[offset + i] = Instantiate(Symbols[r.WeightedSymbols[i].SymbolId].Prefab);
					}

					return objects;
				});

			OverrideSymbols = Array.ConvertAll(CachedSymbols,
				(GameObject[] reel) =>
				{
					return Array.ConvertAll(reel,
						(GameObject r) =>
						{
							// Every override starts null, so SymbolForPosition falls through to
							// CachedSymbols until OverrideSymbolForPosition sets one.
							return (GameObject)null;
						});
				});
		}

		public Symbol SymbolForId(uint id)
		{
			// Symbols is indexed by symbol id, matching the SymbolId lookups in
			// CreateAndCacheReels.
			return Symbols[id];
		}

		private void StartSpinAnimations(SpinResult sr)
		{
			bool didStartSpinning = false;

			ReelBehavior previous = null;
			for (int i = 0; i < CachedReels.Length; i++)
			{
				// Each reel decides from the result whether it spins; the most recent reel that
				// did is passed to the next one as previous.
				if (CachedReels[i].Spin(sr, previous))
				{
					LastSpinningReelIndex = i;
					previous = CachedReels[i];
					didStartSpinning = true;
				}
			}

			// Last bit of weirdness, if we don't have any
			// reels spinning, just call spin complete
			if (!didStartSpinning)
			{
				// Without this call nothing would report completion, and CanSpin would stay false.
				SpinAnimationsComplete();
			}
		}

		private void StopSymbolAnimations()
		{
			ForCurrentSymbols(
				(GameObject s, int r, int c) =>
				{
					Animator sa = s.GetComponentInChildren<Animator>();
					// Only initialized animators get the Stop trigger.
					if (sa != null && sa.isInitialized)
					{
						sa.SetTrigger(stopHash);
					}
				});
		}

		private void HidePayLines()
		{
			PayLineAnim.HidePayLines();
		}

		private static readonly int stopHash = Animator.StringToHash("Stop");

		public void ShowCurrentSymbols()
		{
			for (int i = 0; i < CachedReels.Length; i++)
			{
				// Each reel gets its index, its current stop and its strip length.
				CachedReels[i].Init(i, CurrentOffsets[i], SlotConfig.Reels[i].WeightedSymbols.Length);
			}
		}

		public GameObject[] SymbolsForReel(int reelIndex)
		{
			return CachedSymbols[reelIndex];
		}

		private void ForCurrentSymbols(Action<GameObject, int, int> f)
		{
			int[] symbolCounts = SlotConfig.VisibleReelSymbols;
			for (int col = 0; col < symbolCounts.Length; col++)
			{
				for (int row = 0; row < symbolCounts[col]; row++)
				{
					// Columns run in the outer loop and rows in the inner one; overrides are
					// included because SymbolForPosition is used.
					f(SymbolForPosition(col, row), col, row);
				}
			}
		}

		public void OverrideSymbolForPosition(int col, int row, GameObject overrideSymbol)
		{
			GameObject symbol = SymbolForPosition(col, row);
			Animator sa = symbol.GetComponentInChildren<Animator>();
			if (sa != null && sa.isInitialized)
			{
				sa.SetTrigger(stopHash);
			}

			// Assigning null clears the override and restores the cached symbol.
			OverrideSymbols[col][row] = overrideSymbol;
		}

		public void CreateSymbolAtPosition(int col, int row, GameObject prefab, Transform parent, Vector3 localPosition)
		{
			GameObject[] reel = CachedSymbols[col];
			int offset = CurrentOffsets[col];

			// Uses the same index rule as SymbolForPosition, so the new object is what
			// SymbolForPosition later returns for this cell unless an override is set.
			if (offset == 0)
			{
				offset = SlotConfig.Reels[col].WeightedSymbols.Length;
			}

			int pos = offset + row;
			GameObject newSymbol = reel[pos] = Instantiate(prefab);

			// SetParent with false keeps the local transform values, which the next two lines then
			// set explicitly.
			newSymbol.transform.SetParent(parent, false);
			newSymbol.transform.localPosition = localPosition;
			newSymbol.transform.localScale = Vector3.one;
		}

		public GameObject SymbolForPosition(int col, int row)
		{
			// Overrides take precedence over the reel's cached objects.
			GameObject overrideSymbol = OverrideSymbols[col][row];
			if (overrideSymbol != null)
			{
				return overrideSymbol;
			}

			GameObject[] reel = CachedSymbols[col];
			int offset = CurrentOffsets[col];

			// Offset 0 is mapped to the strip length, so rows read the tail copies; for example,
			// with a strip of 10, offset 0 and row 1 read index 11, a copy of symbol 1.
			if (offset == 0)
			{
				offset = SlotConfig.Reels[col].WeightedSymbols.Length;
			}

			int pos = offset + row;

			return reel[pos];
		}

		public void ValidateBetAndSpin()
		{
			if (!CanSpin)
			{
				return;
			}

			// Slot.TotalBet reflects CurrentBet because the setter updates Slot synchronously.
			int betAmount = Slot.TotalBet;
			IBalanceStore bstore = BalanceStore.Instance;

			// Steps the bet down one Bets entry at a time until it fits; for example, balance 50
			// with totals 100 and 40 at indices 2 and 1 ends at index 1 and charges 40.
			while (bstore.Balance < betAmount)
			{
				// At the lowest bet with too little balance, spinning is blocked and the bust-out
				// sequence under the object tagged Bustout starts.
				if (CurrentBet == 0)
				{
					CanSpin = false;

					Debug.Log("ValidateBetAndSpin");
					Casino_BlackJack.BJBustoutSequenceController bustout = GameObject.FindWithTag("Bustout").transform.GetChild(0).GetComponent<Casino_BlackJack.BJBustoutSequenceController>();
					bustout.StartBustoutSequence();

					// The awarded chips are spawned and credited to the balance, then CanSpin is
					// restored so the player can bet again.
					bustout.OnChipsAwarded += (long param) =>
					{
						StandaloneLevelController.Instance.SpawnChipPrefabs(Vector3.zero, (int)param);

						bstore.Alter((int)param);
						CanSpin = true;
					};
					return;
				}

				CurrentBet--;
				betAmount = Slot.TotalBet;
			}

			// Charged here rather than in Spin, so calling Spin directly doesn't touch the
			// balance.
			bstore.Alter(-betAmount);

			Spin();
		}

		public void ResetToStartingSymbols()
		{
			CurrentOffsets = (int[])StartingOffsets.Clone();
		}

		public void Spin()
		{
			if (!CanSpin)
			{
				return;
			}

			// Cleared here and set back only at the end of OnSpinAnimationsComplete, so spin
			// requests are ignored while a spin is in progress.
			CanSpin = false;

			int lineBet = Slot.LineBet;
			int lines = Slot.Lines;

			HidePayLines();

			StopSymbolAnimations();

			Array.ForEach(SpinStartActions, (SpinStartAction ssa) =>
			{
				ssa.OnSpinStart();
			});


			// The result is computed up front from the current line count and line bet; the reel
			// animations only show it.
			SpinResult res = Slot.Spin(lines, lineBet);
			// Pre-spin transforms receive the result, in priority order, before it is stored and
			// animated.
			Array.ForEach(ResultTransforms, (PrioritizedSpinResultTransform rt) => rt.PreSpinTransform(res));

			LastSpin = res;
			// CurrentOffsets now refers to the result's Stops array, so SymbolForPosition
			// addresses the landed window.
			CurrentOffsets = res.Stops;

			StartSpinAnimations(LastSpin);
			if (eventParams == null)
			{
				eventParams = new Dictionary<string, string>();
			}
			eventParams.Clear();
			eventParams.Add("label", "bet amount as an integer");
			eventParams.Add("value", TotalBet.ToString());
			BackendFactory.GetBackendInstance().LogEvent("Gameplay", "Spin", eventParams);
		}

		public void SlamReels()
		{
			StartCoroutine(DoSlamReels());
		}

		private IEnumerator DoSlamReels()
		{
			foreach (ReelBehavior r in CachedReels)
			{
				// Reels are slammed in column order; with InterReelSlamDelay 0.1, the last of five
				// reels is slammed 0.4 seconds after the first.
				r.Slam();

				if (InterReelSlamDelay > 0f)
				{
					yield return new WaitForSeconds(InterReelSlamDelay);
				}
			}
		}

		public void MarkReelLanded(int reel, bool slammed)
		{
			// Passes that reel's landed symbols from LastSpin to each ReelLandedAction in priority
			// order.
			TorvoNo.Symbol[] stopped = LastSpin.Symbols[reel];
			foreach (ReelLandedAction rla in ReelLandedActions)
			{
				rla.OnReelLanded(reel, stopped, slammed);
			}
		}

		public void MarkReelSpinComplete(int reel, bool slammed)
		{
			TorvoNo.Symbol[] stopped = LastSpin.Symbols[reel];
			foreach (ReelSpinCompleteAction rsca in ReelSpinCompleteActions)
			{
				rsca.OnReelSpinComplete(reel, stopped, slammed);
			}

			// Only the report from LastSpinningReelIndex starts the payout evaluation; reports
			// from other reels only notify the actions.
			if (reel == LastSpinningReelIndex)
			{
				SpinAnimationsComplete();
			}
		}

		private void SpinAnimationsComplete()
		{
			StartCoroutine(OnSpinAnimationsComplete());
		}

		private IEnumerator DoForAllAwaitingCompletion<T>(T[] cgas, Action<T> a) where T : CompletableGameplayAction
		{
			// Actions run one at a time: each one is started, then the coroutine waits frame by
			// frame until its Complete flag is set before starting the next.
			int len = cgas.Length;

			for (int i = 0; i < len; i++)
			{
				T cga = cgas[i];
				a(cga);
				while (!cga.Complete)
				{
					yield return null;
				}
			}
		}

		private IEnumerator OnSpinAnimationsComplete()
		{
			int payout = 0;
			// Captured locally so the evaluation works on the result that started this coroutine.
			SpinResult spinResult = LastSpin;

			// First we do all Result transforms
			yield return DoForAllAwaitingCompletion(ResultTransforms, (PrioritizedSpinResultTransform rt) => rt.PrePayoutTransform(spinResult));

			// Calculate Scatter wins
			SortedDictionary<TorvoNo.Symbol, List<WindowPosition>> countsByScatterSymbol = new SortedDictionary<TorvoNo.Symbol, List<WindowPosition>>(SymbolIdComparer.INSTANCE);

			// Scatter positions are grouped by symbol anywhere in the window, regardless of
			// paylines; the dictionary sorted by SymbolIdComparer yields the wins in that
			// comparer's order.
			for (int col = 0; col < spinResult.Symbols.Length; col++)
			{
				TorvoNo.Symbol[] symbols = spinResult.Symbols[col];
				for (int row = 0; row < symbols.Length; row++)
				{
					TorvoNo.Symbol symbol = symbols[row];

					if (symbol.IsScatter)
					{
						List<WindowPosition> positions;
						if (!countsByScatterSymbol.TryGetValue(symbol, out positions))
						{
							positions = new List<WindowPosition>();
							countsByScatterSymbol[symbol] = positions;
						}
						positions.Add(new WindowPosition(row, col));
					}
				}
			}

			// Build the scatter wins
			List<ScatterWin> scatterWins = new List<ScatterWin>();

			foreach (KeyValuePair<TorvoNo.Symbol, List<WindowPosition>> out_pair in countsByScatterSymbol)
			{
				// A scatter pays by how many times it appears; for example, three of one scatter
				// with multiplier 5 and line bet 10 pays 50.
				uint totalSymbols = (uint)out_pair.Value.Count;
				TorvoNo.Symbol symbol = out_pair.Key;

				// See if we have a Payout available for this symbol at this count
				int individualPayout = 0;
				TorvoNo.Payout p = symbol.PayoutForMatchCount(totalSymbols);
				if (p != null)
				{
					individualPayout = spinResult.LineBet * p.PayoutMultiplier;
				}

				// Counts with no payout entry, or with a zero multiplier, produce no ScatterWin.
				if (individualPayout > 0)
				{
					payout += individualPayout;
					scatterWins.Add(new ScatterWin(symbol, out_pair.Value, individualPayout, p));
				}
			}

			// Collect everything we'll need to animate paylines
			TorvoNo.Symbol[][] paylineSymbols = new TorvoNo.Symbol[spinResult.Lines][];
			TorvoNo.PayLine[] paylines = Slot.PayLines;

			// Only the first Lines paylines are read, also capped by how many paylines exist;
			// offsets[j] picks the row on reel j.
			for (int i = 0; i < spinResult.Lines && i < paylines.Length; i++)
			{
				int[] offsets = paylines[i].WindowOffsets;
				TorvoNo.Symbol[] symbols = paylineSymbols[i] = new TorvoNo.Symbol[offsets.Length];

				for (int j = 0; j < offsets.Length; j++)
				{
					// j is the reel index, so a payline's offsets can't outnumber the reels.
					symbols[j] = spinResult.Symbols[j][offsets[j]];
				}
			}

			List<WinLine> winLines = new List<WinLine>();
			for (int spinLine = 0; spinLine < paylines.Length && spinLine < paylineSymbols.Length; spinLine++)
			{
				TorvoNo.PayLine pl = paylines[spinLine];
				TorvoNo.Symbol[] lineSymbols = paylineSymbols[spinLine];

				// Check Left to Right
				if (pl.PaysLeft)
				{
					// Left to right: wildCount ends as the length of the winning run from the left
					// edge, wilds included.
					int wildCount = 0;
					TorvoNo.Symbol payingSymbol = lineSymbols[0];
					// Can't have scatters in the left to right line
					if (!payingSymbol.IsScatter)
					{
						// Count any leading wilds, which doesn't impact
						// count, since a line of 3333 and 3WSM are equivalent
						int i = 0;
						// Counts leading wilds; if the whole line is wild, payingSymbol stays the
						// first (wild) symbol and the count is the line length.
						while (i < lineSymbols.Length && lineSymbols[i].IsWild)
						{
							i++;
							wildCount++;
						}

						// If we're still in the array, and we have a non-wild
						// make that the base symbol
						if (wildCount < lineSymbols.Length && !lineSymbols[wildCount].IsScatter)
						{
							// The first non-wild becomes the paying symbol; if it is a scatter,
							// only the leading wilds count, with the first symbol paying.
							payingSymbol = lineSymbols[wildCount];
							// Don't bother checking if we've already done all the symbols
							int i2 = wildCount;
							// The run goes on while Matches accepts the symbol; for example, W W 3
							// 3 5, with Matches accepting both 3s but not 5, gives a count of 4
							// paying as 3.
							while (i2 < lineSymbols.Length && payingSymbol.Matches(lineSymbols[i2]))
							{
								i2++;
								wildCount++;
							}
						}

						// Get the payout for the match
						TorvoNo.Payout matchPayout = payingSymbol.PayoutForMatchCount((uint)wildCount);
						int linePayout = 0;

						// If the match has a payout for the match
						if (matchPayout != null)
						{
							// Factor by lineBet
							linePayout = spinResult.LineBet * matchPayout.PayoutMultiplier;
						}

						// Only positive payouts are added and recorded; a payline that pays both
						// ways can win on each side.
						if (linePayout > 0)
						{
							// Add it to the total
							payout += linePayout;

							// And build the WinLine for the animation
							winLines.Add(
								new WinLine(
									pl,
									lineSymbols,
									payingSymbol,
									wildCount,
									WinLine.Match.Left,
									linePayout));
						}
					}
				}

				// Mirror of the left-hand check, scanning from the last reel toward the first.
				if (pl.PaysRight)
				{
					int wildCount = 0;
					TorvoNo.Symbol payingSymbol = lineSymbols[lineSymbols.Length - 1];
					// Can't have scatters in the right to left line
					if (!payingSymbol.IsScatter)
					{
						// Count any following wilds, which doesn't impact
						// count, since a line of 3333 and 3WSM are equivalent
						int i = lineSymbols.Length - 1;
						while (i >= 0 && lineSymbols[i].IsWild)
						{
							i--;
							wildCount++;
						}

						// If we're still in the array, and we have a non-wild
						// make that the base symbol
						int wildCountI = lineSymbols.Length - wildCount - 1;
						// wildCountI is the index of the first non-wild from the right; for
						// example, length 5 with two trailing wilds gives 2, and an all-wild line
						// gives -1, which skips this block.
						if (wildCountI >= 0 && !lineSymbols[wildCountI].IsScatter)
						{
							payingSymbol = lineSymbols[wildCountI];
							// Don't bother checking if we've already done all the symbols
							int i2 = wildCountI;
							while (i2 >= 0 && payingSymbol.Matches(lineSymbols[i2]))
							{
								i2--;
								wildCount++;
							}
						}

						// Get the payout for the match
						TorvoNo.Payout matchPayout = payingSymbol.PayoutForMatchCount((uint)wildCount);
						int linePayout = 0;

						// If the match has a payout for the match
						if (matchPayout != null)
						{
							// Factor by lineBet
							linePayout = spinResult.LineBet * matchPayout.PayoutMultiplier;
						}

						if (linePayout > 0)
						{
							// Add it to the total
							payout += linePayout;

							// And build the WinLine for the animation
							winLines.Add(
								new WinLine(
									pl,
									lineSymbols,
									payingSymbol,
									wildCount,
									WinLine.Match.Right,
									linePayout));
						}
					}
				}
			}

			// Waits until each DelayPostSpinAction reports Complete before any win is announced.
			yield return new WaitUntil(AllDelayPostSpinActionsComplete);

			// Broadcast the lines to the listener
			if (winLines.Count > 0)
			{
				yield return DoForAllAwaitingCompletion(LinesWonActions, (LinesWonAction lwa) => lwa.OnLinesWon(winLines));
			}

			if (scatterWins.Count > 0)
			{
				yield return DoForAllAwaitingCompletion(ScattersWonActions, (ScattersWonAction swa) => swa.OnScattersWon(scatterWins));
			}

			// Only scatter wins get symbol animation triggers here.
			StartAnimations(scatterWins);

			if (payout > 0)
			{
				// The boost is added to the raw total before PayoutActions see it.
				payout += SlotBoosts.ApplyChipsWonBoost(payout);
				// Broadcast the payout to the listener
				yield return DoForAllAwaitingCompletion(PayoutActions, (PayoutAction pa) => pa.OnPayout(payout));
			}

			yield return DoForAllAwaitingCompletion(SpinCompleteActions, (SpinCompleteAction sca) => sca.OnSpinComplete());

			GamePhaseTransitionTrigger next = null;
			// Triggers are in descending priority order, so the highest-priority ready trigger
			// wins.
			for (int i = 0; i < GamePhaseTriggers.Length; i++)
			{
				GamePhaseTransitionTrigger gptt = GamePhaseTriggers[i];
				if (gptt.Ready)
				{
					next = gptt;
					break;
				}
			}

			if (next != null)
			{
				yield return DoForAllAwaitingCompletion(TransitionPendingActions, (TransitionPendingAction tpa) => tpa.OnTransitionPending());
				next.Transition();
			}
			// Reached whether or not a transition ran, so spinning is always re-enabled when this
			// coroutine finishes.
			CanSpin = true;
		}

		private bool AllDelayPostSpinActionsComplete()
		{
			// TrueForAll returns true for an empty array, so with no DelayPostSpinActions the wait
			// passes at once.
			return Array.TrueForAll(DelayPostSpinActions,
				(DelayPostSpinAction dpsa) =>
				{
					return dpsa.Complete;
				});
		}


		private void StartAnimations(List<ScatterWin> scatters)
		{
			foreach (ScatterWin sw in scatters)
			{
				int animTrigger = 0;
				if (sw.Payout != null)
				{
					animTrigger = sw.Payout.AnimationTrigger;
				}

				// A trigger value of 0 means no animation for that scatter payout.
				if (animTrigger == 0)
				{
					continue;
				}

				foreach (WindowPosition wp in sw.Positions)
				{
					TriggerSymbolAnimationAtPosition(wp.Col, wp.Row, animTrigger);
				}
			}
		}

		public void TriggerSymbolAnimationAtPosition(int col, int row, int triggerHash)
		{
			GameObject symbol = SymbolForPosition(col, row);

			Animator sa = symbol.GetComponentInChildren<Animator>();
			// Unlike StopSymbolAnimations, the trigger is set without checking isInitialized.
			if (sa != null)
			{
				sa.SetTrigger(triggerHash);
			}
		}

		public void BetUp()
		{
			CurrentBet++;
		}

		public void BetDown()
		{
			CurrentBet--;
		}

		public void BetMax()
		{
			// Selects the last entry of Bets.
			CurrentBet = Bets.Length - 1;
		}

		// Some convenience values
		public int TotalBet
		{
			get { return Slot.TotalBet; }
		}

		public int LineBet
		{
			get { return Slot.LineBet; }
			set { Slot.LineBet = value; }
		}

		public int Lines
		{
			get { return Slot.Lines; }
			set { Slot.Lines = value; }
		}

		public int MinBet
		{
			get
			{
				Bet b = Bets[0];
				// The first entry's total; for example, LineBet 5 on 20 lines gives 100.
				return b.LineBet * b.Lines;
			}
		}

		public int MaxBet
		{
			get
			{
				Bet b = Bets[Bets.Length - 1];
				// The last entry's total, computed the same way as MinBet.
				return b.LineBet * b.Lines;
			}
		}

		private IEnumerator AdjustTotalBet(Bet b)
		{
			HidePayLines();

			int lines = b.Lines;
			Slot.Lines = lines;
			Slot.LineBet = b.LineBet;

			// N0 formats with group separators and no decimals, so 12500 shows as 12,500 under an
			// English culture.
			TotalBetText.text = TotalBet.ToString("N0");
			if (OnBetChanged != null)
			{
				OnBetChanged();
			}

			// Shows as many paylines as the new line count for three seconds, then hides them.
			PayLineAnim.ShowPayLines(lines);

			yield return new WaitForSeconds(3.0f);

			HidePayLines();
		}
	}
}

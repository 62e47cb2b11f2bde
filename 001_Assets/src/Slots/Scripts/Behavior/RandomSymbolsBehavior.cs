/*
 * Adds extra copies of one symbol to the spin result whenever a triggering symbol is present.
 * Reel-landed callbacks set a flag when the triggering id lands, and spin start clears it. The
 * pre-payout transform acts on that flag by scanning the whole window. For each triggering
 * position it draws a count from SymbolWeights, then draws reels from ReelWeights and random rows,
 * overwrites those result entries in place, and passes a new instance of the spawned prefab to
 * every SymbolSpawnedAction on the same object. Awake must run first, because it builds the weight
 * totals and resolves the spawned symbol.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using TorvoNo;

namespace CallaZa
{
	// The RandomSymbolsBehavior places additional Symbols in the spin window when a certain Symbol appears.
    [RequireComponent(typeof(SlotBehavior))]
	public class RandomSymbolsBehavior : PrioritizedSpinResultTransform, SpinStartAction, ReelLandedAction, CompletableGameplayAction
    {
        [Serializable]
        private class SymbolWeight
        {
            public int RandomSymbolCount;

            public int Weight;
        }

        [Serializable]
        private class ReelWeight
        {
            public int ReelIndex;

            public int Weight;
        }

        [SerializeField]
        private int SpinResultTransformPriority;

        [SerializeField]
        private int SpinStartPriority;

        [SerializeField]
        private int ReelLandedPriority;

        [SerializeField]
        private uint TriggeringSymbolId;

		// Additional symbols are triggered when the Triggering Symbol lands and will play this animation.
		// The animator trigger type named here must exist on the triggering symbol prefab.
		[SerializeField]
		private string TriggeringSymbolAnimatorTrigger;

		// This symbol will be placed on the spin window as the "additional" symbols.
		[SerializeField]
        private uint SpawnedSymbolId;

		// The behavior will avoid placing random symbols over symbols whose ids are in this array.
		[SerializeField]
		private int[] IgnoredSymbolIds;

		// These are 'weights' that should be used to determine how many 'additional' symbols to place in the spin window.
		[SerializeField]
        private SymbolWeight[] SymbolWeights;

		// These are 'weights' that should be used to determine which reel the additional symbols should be placed in.
		[SerializeField]
        private ReelWeight[] ReelWeights;

        private bool ShouldPlaceRandomSymbols = false;

        private int TotalSymbolWeight;
        private int TotalReelWeight;

        private TorvoNo.Symbol SpawnedSymbol;
        private GameObject SpawnedPrefab;

        private SlotBehavior Slot;
        private SymbolSpawnedAction[] SymbolSpawnedActions;

        private List<SpawnedSymbol> SpawnedSymbols = new List<SpawnedSymbol>();

        private System.Random Rng = new System.Random();

        void Awake()
        {
            // Sorting ascending only changes the order in which the weighted walks step through
            // entries; the chance of each entry depends solely on its share of the total.
            Array.Sort(SymbolWeights, (l, r) => l.Weight.CompareTo(r.Weight));
            Array.Sort(ReelWeights, (l, r) => l.Weight.CompareTo(r.Weight));
            // These totals are the exclusive upper bounds passed to Rng.Next in the weighted draws
            // below.
            Array.ForEach(SymbolWeights, sw => TotalSymbolWeight += sw.Weight);
            Array.ForEach(ReelWeights, rw => TotalReelWeight += rw.Weight);

            SymbolSpawnedActions = GetComponents<SymbolSpawnedAction>();
            Slot = GetComponent<SlotBehavior>();

            // The symbol is looked up once here, so every placement shares the same prefab and the
            // same immutable copy written into results.
            var spawnedSymbol = Slot.SymbolForId(SpawnedSymbolId);
            SpawnedPrefab = spawnedSymbol.Prefab;
            SpawnedSymbol = spawnedSymbol.ToImmutableWithId(SpawnedSymbolId);
        }

        public override int Priority
        {
            get
            {
				return SpinResultTransformPriority;
            }
        }

        public override void PrePayoutTransform(SpinResult sr)
        {
            // If no triggering symbol has landed since the last spin start, the result is left
            // untouched.
            if (ShouldPlaceRandomSymbols)
            {
                TorvoNo.Symbol[][] fullWindow = sr.Symbols;

                for (int r = 0; r < fullWindow.Length; ++r)
                {
                    TorvoNo.Symbol[] reel = fullWindow[r];

                    for (int s = 0; s < reel.Length; ++s)
                    {
                        TorvoNo.Symbol symbol = reel[s];

                        if (symbol.Id == TriggeringSymbolId)
                        {
                            // Trigger animations as specified
							if (TriggeringSymbolAnimatorTrigger != string.Empty)
							{
								Slot.SymbolForPosition(r, s).GetComponent<Animator>().SetTrigger(TriggeringSymbolAnimatorTrigger);
							}

							// Each triggering position gets its own count draw and batch, so two
							// triggers can place up to twice as many symbols.
							PlaceSymbolsFrom(sr, r, s);
						}
                    }
                }

                // The event is logged once per transformed result, not once per trigger.
                BackendFactory.GetBackendInstance().LogEvent("Gameplay", "WildsTriggered", null);
            }
        }

        private void PlaceSymbolsFrom(SpinResult sr, int origReel, int origOffset)
        {
            // This is a weighted pick. With sorted weights 1 and 3 the total is 4; a draw of 2
            // passes the first entry (2-1=1) and stops at the second because 3 > 1, so the second
            // entry wins with chance 3/4.
            int symbolWeightValue = Rng.Next(TotalSymbolWeight);
            int symbolWeightIndex = 0;
            SymbolWeight symbolW = SymbolWeights[symbolWeightIndex];
            while (symbolW.Weight <= symbolWeightValue)
            {
                symbolWeightValue -= symbolW.Weight;
                symbolW = SymbolWeights[++symbolWeightIndex];
            }

            // This counts positions in positively weighted reels whose symbol is not in
            // IgnoredSymbolIds. The count caps the number of spawns, so the retry loop below has
            // allowed positions to land on.
            int spawnableSymbolsInWindow = 0;
            foreach (ReelWeight rw in ReelWeights)
            {
                foreach (TorvoNo.Symbol sym in sr.Symbols[rw.ReelIndex])
                {
                    if (rw.Weight > 0 && Array.FindIndex(IgnoredSymbolIds, id => sym.Id == id) < 0)
                    {
                        ++spawnableSymbolsInWindow;
                    }
                }
            }

            // For example, a RandomSymbolCount of 5 with only 3 eligible positions spawns 3.
            int numSpawn = Math.Min(symbolW.RandomSymbolCount, spawnableSymbolsInWindow);
            for (int i = 0; i < numSpawn; ++i)
            {
                int reelWeightValue = Rng.Next(TotalReelWeight);
                int reelWeightIndex = 0;
                ReelWeight reelW = ReelWeights[reelWeightIndex];
                while (reelW.Weight <= reelWeightValue)
                {
                    reelWeightValue -= reelW.Weight;
                    reelW = ReelWeights[++reelWeightIndex];
                }

                TorvoNo.Symbol[] reel = sr.Symbols[reelW.ReelIndex];
                // The row is chosen uniformly within the reel; only the reel choice is weighted.
                int offset = Rng.Next(reel.Length);
                TorvoNo.Symbol sym = reel[offset];

                int conflictId = Array.FindIndex(IgnoredSymbolIds, id => id == sym.Id);
                if (conflictId >= 0)
                {
                    // Ignored positions are retried without counting, so the loop keeps drawing
                    // until it hits an allowed position.
                    --i;
                    continue;
                }


				// The spin result array is modified in place, so later readers of sr see the
				// spawned symbol here.
				reel[offset] = SpawnedSymbol;

                var spawned = GameObject.Instantiate(SpawnedPrefab);
                // WindowPosition takes the row offset before the reel index. Listeners receive the
                // trigger's position as the start and this position as the end.
                WindowPosition endPos = new WindowPosition(offset, reelW.ReelIndex);
                Array.ForEach(SymbolSpawnedActions, ssa =>
                {
                    ssa.OnSymbolSpawned(spawned, new WindowPosition(origOffset, origReel), endPos);
                });
            }
        }

        void SpinStartAction.OnSpinStart()
        {
            // Clearing the flag keeps one spin's trigger from carrying over into the next spin.
            ShouldPlaceRandomSymbols = false;
        }

        int SpinStartAction.Priority
        {
            get
            {
				return SpinStartPriority;
            }
        }

        void ReelLandedAction.OnReelLanded(int reel, TorvoNo.Symbol[] symbols, bool slammed)
        {
            foreach (var symbol in symbols)
            {
                if (symbol.Id == TriggeringSymbolId)
                {
                    // Any reel landing the triggering id is enough; later reels never reset the
                    // flag.
                    ShouldPlaceRandomSymbols = true;
                }
            }
        }

        int ReelLandedAction.Priority
        {
            get
            {
				return ReelLandedPriority;
            }
        }

        bool CompletableGameplayAction.Complete
        {
            get
            {
                // This always reports done, since the behavior keeps no pending state that would
                // need waiting for.
                return true;
            }
        }
    }
}

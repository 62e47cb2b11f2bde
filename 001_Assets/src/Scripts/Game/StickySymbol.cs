using System;
using System.Collections.Generic;
using UnityEngine;
using TorvoNo;

namespace CallaZa {

    /// <summary>
    /// Keeps landed instances of one symbol id fixed in their window positions across spins.
    /// Whether they are released after a spin depends on PersistBehavior.
    /// </summary>
    [RequireComponent(typeof(SlotBehavior), typeof(SlotConfig), typeof(AudioSource))]
    public class StickySymbol : PrioritizedSpinResultTransform, SpinStartAction, ReelLandedAction, ReelSpinCompleteAction, SpinCompleteAction, LinesWonAction, CompletableGameplayAction {

        #region Inspector config fields

        [SerializeField]
        private bool SpawnReplacementSymbol = true;

        // the priority to register for SpinStartAction
        [SerializeField]
        private int SpinStartPriority;

        // the priority to register for PreSpinResultTransform
        [SerializeField]
        private int SpinResultPriority;

        // the priority for ReelLandedAction
        [SerializeField]
        private int ReelLandedPriority;

        // the priority to register for LinesWonAction
        [SerializeField]
        private int LinesWonPriority;

        // the priority to register for SpinCompleteAction
        [SerializeField]
        private int SpinCompletePriority;

        // the Symbol that should be stuck
        [SerializeField]
        private uint SymbolId;

        /// <summary>
        /// The sticky symbol with its id. PrePayoutTransform writes it into every stuck position.
        /// </summary>
        public TorvoNo.Symbol Symbol;

        // what type of behavior this sticky symbol has
        [SerializeField]
        private StickyType PersistBehavior;

        // destroy instantiated symbols on Disable
        [SerializeField]
        private bool UnstickOnDisable;

        // the local z offset for stuck symbols in front of the reel camera
        [SerializeField]
        private float StuckSymbolZOffset;

        // the number of matches below which a stuck symbol persists, if the 
        // PersistBehavior == PersistOnMatch
        [SerializeField]
        private int MaxPersists;

        // an audio clip to play when the symbol lands
        [SerializeField]
        private AudioClip LandedSound;

        #endregion

        #region 

        // our slot
        private SlotBehavior SlotBehavior;

        // our audio source
        private AudioSource Audio;

        // the reel cameras,
        private Transform[] ReelCameras;

        // a StuckSymbol for each symbol on the slot, null if not stuck
        private StuckSymbol[][] StuckSymbols;

        // the symbols stuck or kept stuck during the current spin
        private GameObject[][] NewlyStuckSymbols;

        // any symbols to destroy on the next SpinStart
        private List<StuckSymbol> ToDestroy;

        #endregion;

        public class StuckSymbol {
            public readonly GameObject Symbol;
            public int MatchCount;

            public StuckSymbol(GameObject s, int mc) {
                Symbol = s;
                MatchCount = mc;
            }
        }

        public enum StickyType {
            PersistOnMatch,
            PersistForever
        }

        private static readonly int symbolStuckHash = Animator.StringToHash("SymbolStuck");

        #region Unity lifecycle

        void Awake() {
            SlotBehavior = GetComponent<SlotBehavior>();
            Symbol = SlotBehavior.SymbolForId(SymbolId).ToImmutableWithId(SymbolId);
            Audio = GetComponent<AudioSource>();
            ReelCameras = Array.ConvertAll(SlotBehavior.Reels, sa => sa.Camera);

            Slot slot = GetComponent<SlotConfig>().Config;
            int[] symInReel = slot.VisibleReelSymbols;
            // One slot per visible position on each reel. ToDestroy is sized to the total number
            // of positions, so it holds one entry for each.
            StuckSymbols = new StuckSymbol[symInReel.Length][];
            NewlyStuckSymbols = new GameObject[symInReel.Length][];

            int capacity = 0;
            for (int i = 0; i < StuckSymbols.Length; i++) {
                StuckSymbols[i] = new StuckSymbol[symInReel[i]];
                NewlyStuckSymbols[i] = new GameObject[symInReel[i]];
                capacity += symInReel[i];
            }
            ToDestroy = new List<StuckSymbol>(capacity);
        }

        void OnDisable() {
            if (UnstickOnDisable) {
                UnstickAll();
            }
        }

        #endregion;

        public int StuckCount {
            get {
                int count = 0;
                Array.ForEach(StuckSymbols, reel => {
                    Array.ForEach(reel, sym => {
                        if (sym != null) count++;
                    });
                });
                return count;
            }
        }

        /// <summary>
        /// This is the live array, not a copy. Writes to it change which positions count as stuck.
        /// </summary>
        public StuckSymbol[][] StuckSymbolsInPosition {
            get {
                return StuckSymbols;
            }
        }

        /// <summary>
        /// Stuck positions pay as the sticky symbol, whatever the reels produced there.
        /// </summary>
        public override void PrePayoutTransform(SpinResult sr) {
            for (int r = 0; r < StuckSymbols.Length; r++) {
                StuckSymbol[] stuck = StuckSymbols[r];

                for (int s = 0; s < stuck.Length; s++) {
                    StuckSymbol symbol = stuck[s];

                    if (symbol != null) {
                        sr.Symbols[r][s] = this.Symbol;
                    }
                }
            }
        }

        public override int Priority {
            get { return SpinResultPriority; }
        }

        int SpinStartAction.Priority {
            get { return SpinStartPriority; }
        }

        int ReelLandedAction.Priority {
            get { return ReelLandedPriority; }
        }

        int LinesWonAction.Priority {
            get { return LinesWonPriority; }
        }

        int SpinCompleteAction.Priority {
            get { return SpinCompletePriority; }
        }

        /// <summary>
        /// Symbols released at the end of the last spin are destroyed only now, as the next spin
        /// begins.
        /// </summary>
        void SpinStartAction.OnSpinStart() {
            EmptyToDestroy();
        }

        /// <summary>
        /// Counts the positions that are already stuck or have just landed the symbol. The landing
        /// sound plays only for a position that was neither stuck nor kept stuck this spin.
        /// </summary>
        void ReelLandedAction.OnReelLanded(int reel, TorvoNo.Symbol[] ss, bool slammed) {
            int skip = 0;
            for (int i = 0; i < ss.Length; i++) {
                TorvoNo.Symbol s = ss[i];

                bool symNotNull = StuckSymbols[reel][i] != null;
                if (s.Id == SymbolId && !symNotNull && NewlyStuckSymbols[reel][i] == null) {
                    Audio.PlayOneShot(LandedSound);
                    symNotNull = true;
                }

                if (symNotNull) {
                    skip++;
                }
            }
            // A reel whose every position is held stops spinning.
            SlotBehavior.Reels[reel].ShouldSpin = skip < ss.Length;
        }

        void ReelSpinCompleteAction.OnReelSpinComplete(int reel, TorvoNo.Symbol[] ss, bool slammed) {
            StuckSymbol[] stuckInColumn = StuckSymbols[reel];
            for (int i = 0; i < stuckInColumn.Length; i++) {

                // A new stick starts at MatchCount 0. StickPosition also marks it as kept this
                // spin, so OnSpinComplete will not release it straight away.
                if (ss[i].Id == SymbolId && stuckInColumn[i] == null && NewlyStuckSymbols[reel][i] == null) {
                    stuckInColumn[i] = new StuckSymbol(StickPosition(reel, i), 0);
                }
            }
        }

        /*
         * Stick the position specified by reel/offset and return the GameObject
         * that was stuck at the position
         */
        private GameObject StickPosition(int reel, int offset) {
            // get the object for the position
            GameObject symbol = SlotBehavior.SymbolForPosition(reel, offset);
            // Marking the position as kept this spin stops OnSpinComplete from releasing it.
            NewlyStuckSymbols[reel][offset] = symbol;

            Transform symTransform = symbol.transform;
            // The landed object leaves the reel strip for the reel camera. A fresh prefab takes
            // its place on the strip, and the override makes the position report the stuck object.
            if (SpawnReplacementSymbol) {
                // inject a new symbol into that sots position
                SlotBehavior.CreateSymbolAtPosition(
                    reel, offset,
                    SlotBehavior.SymbolForId(SymbolId).Prefab,
                    symTransform.parent, symTransform.localPosition
                );

                // set the object for that position to the sticky symbol
                SlotBehavior.OverrideSymbolForPosition(reel, offset, symbol);

                // re-parent the symbol to the reel camera
                symTransform.SetParent(ReelCameras[reel], false);

                // adjust the symbol locally to account for the reposition
                symTransform.localPosition = new Vector3(0.0f, SlotBehavior.Reels[reel].BaseSymbolOffset * (offset - 1), StuckSymbolZOffset);
                // SetParent with worldPositionStays false keeps the old local scale, so it is
                // reset. The y value puts offset 1 at 0 and each other offset one BaseSymbolOffset
                // from it.
                symTransform.localScale = Vector3.one;
            }
            // trigger the animation state to sticky
            symbol.GetComponent<Animator>().SetBool(symbolStuckHash, true);
            return symbol;
        }

        void LinesWonAction.OnLinesWon(List<WinLine> wls) {
            // Scatter symbols are never counted for win-line persistence.
            if (Symbol.IsScatter) return;

            foreach (WinLine wl in wls) {
                TorvoNo.Symbol[] symbols = wl.PayLineSymbols;

                // go over the win line for our symbol
                int first = wl.MatchDirection == WinLine.Match.Right ? symbols.Length - wl.MatchCount : 0;
                for (int i = first; i < first + wl.MatchCount; i++) {
                    TorvoNo.Symbol sym = symbols[i];

                    if (sym.Id == SymbolId) {
                        // determine our the window position
                        int offset = wl.PayLine.WindowOffsets[i];

                        // we only care if the position hasn't been kept stuck this spin already
                        if (NewlyStuckSymbols[i][offset] == null) {
                            StuckSymbol stuckSym = StuckSymbols[i][offset];

                            // if it is already stuck, count this match
                            if (stuckSym != null && PersistBehavior == StickyType.PersistOnMatch) {
                                // With MaxPersists 3, a stuck symbol is kept after its first and
                                // second matches and released on the spin of its third.
                                int matchCount = stuckSym.MatchCount += 1;

                                // record where to stick it on the next kick
                                if (matchCount < MaxPersists) {
                                    NewlyStuckSymbols[i][offset] = stuckSym.Symbol;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Relies on OnReelSpinComplete and OnLinesWon having marked this spin's kept positions.
        /// Under PersistForever nothing is released. Any other stuck position that was not marked
        /// is freed, and its reel spins again.
        /// </summary>
        void SpinCompleteAction.OnSpinComplete() {
            for (int i = 0; i < StuckSymbols.Length; i++) {
                StuckSymbol[] reel = StuckSymbols[i];
                for (int s = 0; s < reel.Length; s++) {

                    if (PersistBehavior != StickyType.PersistForever) {
                        bool notStickedNow = StuckSymbols[i][s] != null && NewlyStuckSymbols[i][s] == null;
                        if (notStickedNow) {
                            StuckSymbol stuckSym = StuckSymbols[i][s];
                            StuckSymbols[i][s] = null;

                            // Only a moved object needs destroying. Without a replacement, the
                            // reel still owns the object.
                            if (SpawnReplacementSymbol) {
                                SlotBehavior.OverrideSymbolForPosition(i, s, null);
                                ToDestroy.Add(stuckSym);
                            }
                            SlotBehavior.Reels[i].ShouldSpin = true;
                        }
                    }
                    // Cleared for every position so the next spin starts with nothing marked.
                    NewlyStuckSymbols[i][s] = null;
                }
            }
        }

        /// <summary>
        /// No waiting is needed, so this action always reports complete.
        /// </summary>
        bool CompletableGameplayAction.Complete {
            get { return true; }
        }

        private void EmptyToDestroy() {
            foreach (StuckSymbol s in ToDestroy) {
                Destroy(s.Symbol);
            }
            ToDestroy.Clear();
        }

        /// <summary>
        /// Unlike a spin end, moved objects are destroyed at once, and anything still queued is
        /// flushed as well.
        /// </summary>
        private void UnstickAll() {
            for (int i = 0; i < StuckSymbols.Length; i++) {
                StuckSymbol[] reel = StuckSymbols[i];
                for (int s = 0; s < reel.Length; s++) {
                    StuckSymbol stuckSym = reel[s];
                    if (stuckSym != null) {
                        if (SpawnReplacementSymbol) {
                            SlotBehavior.OverrideSymbolForPosition(i, s, null);
                            Destroy(stuckSym.Symbol);
                        }
                        reel[s] = null;
                    }
                }
            }
            EmptyToDestroy();
        }
    }
}

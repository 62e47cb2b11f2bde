/*
 * Adds to a meter the number of distinct window positions holding the configured symbol across
 * winning lines, and can send a flying symbol from each newly counted position to a destination.
 * The base class calls OnWinLineSymbolMatch for each winning line paid by the symbol. Positions
 * are remembered in Counted, so a cell shared by several lines adds only once, and OnSpinComplete
 * clears that set for the next spin. Each flying symbol starts after a delay that grows with its
 * column, and its arrival fires an animator trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TorvoNo;

namespace CallaZa {
    [RequireComponent(typeof(SlotBehavior))]
    public class WinningSymbolMeterIncrement : WinningSymbolMatchBehavior, SpinCompleteAction, CompletableGameplayAction {

        // the symbol ID we are looking for
        [SerializeField]
        private uint SymbolId;

        // this component will increment it's value by the amount of matches
        [SerializeField]
        private MeterBehavior Meter;

        // flying symbol prefab
        [SerializeField]
        private GameObject FlyingSymbolPrefab;
        
        [SerializeField]
        private FlyingSymbolPositions FlyingSymbolPositions;

        [SerializeField]
        private Animator FlyingSymbolFinishedAnimator;

        [SerializeField]
        private string FlyingSymbolFinishedTrigger;

        [SerializeField]
        private int SpinCompletePriority;


        [SerializeField]
        public float PerColumnStartDelay= 0.1f;

        private HashSet<WindowPosition> Counted = new HashSet<WindowPosition>();

        protected override uint Symbol {
            get {
                return SymbolId;
            }
        }

        public void OnSpinComplete() {
            Counted.Clear();
        }

        public int Priority {
            get {
                return SpinCompletePriority;
            }
        }

        protected override void OnWinLineSymbolMatch(WinLine wl) {
            int num_new = 0;

            // A right-matching line pays from its last entries: with 5 symbols and MatchCount 3, i
            // runs from 2 to 4, while a left match runs from 0 to 2.
            int first = wl.MatchDirection == WinLine.Match.Right ? wl.PayLineSymbols.Length - wl.MatchCount : 0;
            for (int i = first; i < first + wl.MatchCount; i++) {
                // The line index i is also the column, which later sets the flying symbol's start
                // delay.
                WindowPosition position = new WindowPosition(wl.PayLine.WindowOffsets[i], i);
                // Add returns false for a position already counted, so repeats raise neither the
                // meter nor another flying symbol.
                if (wl.PayLineSymbols[i].Id == SymbolId && Counted.Add(position)) {
                    num_new++;

                    if(FlyingSymbolPrefab != null && FlyingSymbolPositions != null) {
                        StartCoroutine(InstantiateSymbol(position)); 
                    }
                }
            }
            Meter.Value += num_new;
        }

        /// <summary>
        /// Coroutine to create the symbol after a variable delay based on symblol
        /// </summary>
        /// <param name="winposition"></param>
        private IEnumerator InstantiateSymbol(WindowPosition winposition) {

            // For example, column 3 with the default 0.1 waits 0.3 seconds, and column 0 starts
            // immediately.
            yield return new WaitForSeconds(PerColumnStartDelay*winposition.Col);

            FlyingSymbolController controller = GameObject.Instantiate(FlyingSymbolPrefab).GetComponent<FlyingSymbolController>();
            controller.OnDestinationReached += TriggerAnimator;
            controller.transform.SetParent(gameObject.transform);

            GameObject symbolPosition = FlyingSymbolPositions.GetPositionObject(winposition);
            // If there is no object for this position, the symbol keeps its spawn position.
            if(symbolPosition != null) {
                controller.transform.position = symbolPosition.transform.position;
            }
            controller.DestinationObject = FlyingSymbolPositions.FlyingSymbolDestination;
        }

        private void TriggerAnimator() {
            FlyingSymbolFinishedAnimator.SetTrigger(FlyingSymbolFinishedTrigger);
        }
    }
}

using System;
using UnityEngine;
using TorvoNo;

namespace CallaZa {

    /*
     * The SymbolMatchTransitionTrigger checks for a symbol that given match counts.
     * When the symbol is Ready it will perform a transition to another game state.
     */
    public class SymbolMatchTransitionTrigger : MonoBehaviour, GamePhaseTransitionTrigger, SpinStartAction, ReelLandedAction, CompletableGameplayAction {

        // the priority at which we execute during a transition
        [SerializeField]
        private int TransitionPriority;

        // the priority at which we should be called on a SpinStart action
        [SerializeField]
        private int SpinStartPriority;

        // the priority we should be called at on Reel Lands
        [SerializeField]
        private int ReelLandedPriority;

        // the symbol we are listening for
        [SerializeField]
        private uint SymbolId;

        // match count for the symbol to trigger the transition
        [SerializeField]
        protected uint[] MatchCounts;

        // the transition to perform
        [SerializeField]
        private StateTransition StateTransition;

        // whether the transition is ready
        private bool TransitionReady;

        private int MatchCount;

        private void ResetReadyState() {
            TransitionReady = false;
            MatchCount = 0;
        }

        public void Transition() {
            ResetReadyState();
            StateTransition.Transition();
        }

        void SpinStartAction.OnSpinStart() {
            ResetReadyState();
        }

        int SpinStartAction.Priority {
            get { return SpinStartPriority; }
        }

        void ReelLandedAction.OnReelLanded(int reel, TorvoNo.Symbol[] symbols, bool slammed) {
            foreach (TorvoNo.Symbol s in symbols) {
                if (s.Id == SymbolId) {
                    TransitionOnMatch(++MatchCount);
                    break;
                }
            }
        }

        int ReelLandedAction.Priority {
            get { return ReelLandedPriority; }
        }

        int GamePhaseTransitionTrigger.Priority {
            get { return TransitionPriority; }
        }

        public bool Ready {
            get { return TransitionReady; }
        }

        private void TransitionOnMatch(int count) {
            TransitionReady = TransitionReady || Array.Find(MatchCounts, c => c == count) != 0;
        }

        bool CompletableGameplayAction.Complete {
            get { return true; }
        }
    }
}

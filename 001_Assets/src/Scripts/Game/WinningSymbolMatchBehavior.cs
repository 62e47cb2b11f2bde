using System.Collections.Generic;
using UnityEngine;
using TorvoNo;

namespace CallaZa {

    /*
     * A base class to determine whether a symbol has won. This base class is then to be
     * derived to attach a behavior to a symbol when it has won. For example, incrementing a meter
     * when a symbol has won.
     * 
     * For scatters/specials, the only thing we have to worry about is the existence of the Symbol in the
     * ScatterWins collection, so iterating the won scatters is all that must be done.
     * 
     * For line wins, we have to iterate through the winlines to check for matching symbols
     * in the paying areas of the WinLines. Generally, we also want to make sure that we only count
     * the symbol once even if it's on a line, so we track the window positions we've
     * already counted when iterating through the symbols in the WinLines.
     */
    [RequireComponent(typeof(SlotBehavior))]
    public abstract class WinningSymbolMatchBehavior : MonoBehaviour, LinesWonAction, ScattersWonAction, CompletableGameplayAction {

        // the priority to register winning line symbols at
        [SerializeField]
        private int LinesWonPriority;

        // the prioirity to register winning scatters at
        [SerializeField]
        private int ScattersWonPriority;

        private Symbol Sym;

        // should be returning the symbol we match for
        protected abstract uint Symbol {
            get;
        }

        protected virtual void Awake() {
            SlotBehavior slot = GetComponent<SlotBehavior>();
            Sym = slot.SymbolForId(Symbol);
        }

        void ScattersWonAction.OnScattersWon(List<ScatterWin> sws) {
            if (!Sym.IsScatter) return;

            sws.ForEach(sw => {
                if (sw.Symbol.Id == Symbol) {
                    OnScatterSymbolMatch(sw);
                }
            });
        }

        int ScattersWonAction.Priority {
            get {
                return ScattersWonPriority;
            }
        }

        void LinesWonAction.OnLinesWon(List<WinLine> wls) {
            if (Sym.IsScatter) return;

            wls.ForEach(wl => {
                if (wl.PayingSymbol.Id == Symbol) {
                    OnWinLineSymbolMatch(wl);
                }
            });
        }

        int LinesWonAction.Priority {
            get {
                return LinesWonPriority;
            }
        }

        bool CompletableGameplayAction.Complete {
            get {
                return true;
            }
        }

        /*
         * override in subclasses to handle the case where the symbol is a scatter and found
         * in the ScattersWonList
         */
        protected virtual void OnScatterSymbolMatch(ScatterWin sw) { }

        /*
         * override in subclasses to handle the case where the symbol was matched on a win line
         * and the WinLine containing the match is given
         */
        protected virtual void OnWinLineSymbolMatch(WinLine wl) { }
    }
}

using UnityEngine;

namespace CallaZa {
    public class SetStickySymbolPayoutTextOnLanded : MonoBehaviour, ReelLandedAction, CompletableGameplayAction {
        // the priority this action should run at onreelslanded
        [SerializeField]
        private int ReelLandedPriority;

        // we will be checking for Stuck symbols of this type to set a payout in the text box
        [SerializeField]
        private StickySymbol StickySymbol;

        // the text to populate with the payout value
        [SerializeField]
        private MultiTextMeshPro PayoutText;

        int ReelLandedAction.Priority {
            get { return ReelLandedPriority; }
        }

        void ReelLandedAction.OnReelLanded(int reel, TorvoNo.Symbol[] symbols, bool slammed) {
            for (int i = 0; i < symbols.Length; i++) {
                var s = symbols[i];
                if (s.Id == StickySymbol.Symbol.Id) {
                    PayoutText.SetText(StickySymbol.GetComponent<StuckSymbolPayoutProperties>().PayoutForPosition(reel,i).ToString("N0"));
                }
            }
        }

        bool CompletableGameplayAction.Complete {
            get {
                return true;
            }
        }
    }
}

/*
 * Displays the line-bet payout for one symbol at a fixed match count. Awake looks up the
 * multiplier in that symbol's payout table, and each OnEnable writes the multiplier times the
 * current LineBet, or "-" when no entry matched.
 */
using UnityEngine;
using System;
using TMPro;
using TorvoNo;

namespace CallaZa {

    [RequireComponent(typeof(TextMeshPro))]
    public class PayoutText : MonoBehaviour {
        [SerializeField]
        private UInt32 symbolID;
        [SerializeField]
        private UInt32 numberOfMatches;

        private TextMeshPro text;
        private SlotBehavior Slot;
        private int multiplier;

        void Awake() {
            text = GetComponent<TextMeshPro>();
            Slot = FindObjectOfType<SlotBehavior>();
            Payout[] payouts = Slot.SymbolForId(symbolID).Payouts;
            if (payouts != null) {
                foreach (Payout p in payouts) {
                    if (p.MatchCount == numberOfMatches) {
                        multiplier = p.PayoutMultiplier;
                        break;
                    }
                }
            }
        }

        void OnEnable() {
            // Zero means no Payout had this match count, or its multiplier is zero, so a dash is
            // shown.
            if (multiplier != 0) {
                text.SetText((multiplier * Slot.LineBet).ToString("N0"));
            } else {
                text.SetText("-");
            }
        }

    }
}

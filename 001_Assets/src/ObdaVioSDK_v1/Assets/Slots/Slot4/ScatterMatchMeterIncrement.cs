/*
 * Adds to a meter based on how many reels landed showing one symbol in a spin. The count is reset
 * at spin start, raised by at most one per landed reel, and looked up at spin completion.
 */
using System;
using UnityEngine;
using TorvoNo;

namespace CallaZa
{
    public class ScatterMatchMeterIncrement : MonoBehaviour, SpinStartAction, ReelLandedAction, SpinCompleteAction, CompletableGameplayAction
    {
        [Serializable]
        class MatchCountIncrement
        {
            public int MatchCount;
            public int Increment;
        }

        [SerializeField]
        int SpinStartPriority;

        [SerializeField]
        int ReelLandedPriority;

        [SerializeField]
        int SpinCompletePriority;

        [SerializeField]
        uint SymbolId;

        [SerializeField]
        MeterBehavior Meter;

        [SerializeField]
        MatchCountIncrement[] MatchCountIncrements;

        int MatchCount;

        System.Int32 SpinStartAction.Priority
        {
            get { return SpinStartPriority; }
        }

        void SpinStartAction.OnSpinStart()
        {
            MatchCount = 0;
        }

        System.Int32 ReelLandedAction.Priority
        {
            get { return ReelLandedPriority; }
        }

        void ReelLandedAction.OnReelLanded(int reel, TorvoNo.Symbol[] symbols, bool slammed)
        {
            foreach (var symbol in symbols)
            {
                if (symbol.Id == SymbolId)
                {
                    MatchCount++;
                    break;
                }
            }
        }

        System.Int32 SpinCompleteAction.Priority
        {
            get { return SpinCompletePriority; }
        }

        void SpinCompleteAction.OnSpinComplete()
        {
            // Only an exact count matches, and the first matching entry wins. With entries 3 → +1
            // and 4 → +2, four reels add 2 and five reels add nothing.
            var increment = Array.Find(MatchCountIncrements, mci => mci.MatchCount == MatchCount);
            if (increment != null)
            {
                Meter.Value += increment.Increment;
            }
        }

        /// <summary>
        /// This is always true because the meter changes synchronously in OnSpinComplete.
        /// </summary>
        System.Boolean CompletableGameplayAction.Complete
        {
            get { return true; }
        }
    }
}

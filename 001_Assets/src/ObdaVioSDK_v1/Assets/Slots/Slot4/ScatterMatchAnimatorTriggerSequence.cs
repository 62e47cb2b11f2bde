/*
 * Plays a chain of animator triggers when enough reels land showing one symbol. Spin start resets
 * the count and completion, and each landed reel adds at most one. At spin completion the action
 * either runs the chain or completes at once. Complete turns true only after the last trigger's
 * delay.
 */
using System.Collections;
using UnityEngine;
using TorvoNo;

namespace CallaZa
{
    public class ScatterMatchAnimatorTriggerSequence : MonoBehaviour, SpinStartAction, ReelLandedAction, SpinCompleteAction, CompletableGameplayAction
    {
        [System.Serializable]
        class AnimatorTrigger
        {
            public Animator Animator;
            public string Trigger;
            public float PostTriggerDelay;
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
        int MatchCountThreshold;

        [SerializeField]
        AnimatorTrigger[] AnimatorTriggerSequence;

        int MatchCount;
        bool complete;

        void SpinStartAction.OnSpinStart()
        {
            MatchCount = 0;
            complete = false;
        }

        System.Int32 SpinStartAction.Priority
        {
            get { return SpinStartPriority; }
        }

        void ReelLandedAction.OnReelLanded(int reel, TorvoNo.Symbol[] symbols, bool slammed)
        {
            // The break counts a reel once however many matches it shows, so MatchCount is the
            // number of matching reels.
            foreach (var symbol in symbols)
            {
                if (symbol.Id == SymbolId)
                {
                    MatchCount++;
                    break;
                }
            }
        }

        System.Int32 ReelLandedAction.Priority
        {
            get { return ReelLandedPriority; }
        }

        void SpinCompleteAction.OnSpinComplete()
        {
            // With MatchCountThreshold 3, matches on three or more reels start the chain, and a
            // threshold of 0 or less always starts it.
            if (MatchCount >= MatchCountThreshold)
            {
                StartCoroutine(TriggerAnimators());
            }
            else
            {
                complete = true;
            }
        }

        System.Int32 SpinCompleteAction.Priority
        {
            get { return SpinCompletePriority; }
        }

        /// <summary>
        /// Triggers fire in array order with PostTriggerDelay after each. Entries with no delay
        /// fire in the same frame as the next entry, and an empty array completes at once.
        /// </summary>
        IEnumerator TriggerAnimators()
        {
            int i = 0;

            while (i < AnimatorTriggerSequence.Length)
            {
                var ats = AnimatorTriggerSequence[i];
                ats.Animator.SetTrigger(ats.Trigger);
                if (ats.PostTriggerDelay > 0)
                {
                    yield return new WaitForSeconds(ats.PostTriggerDelay);
                }

                i++;
            }

            complete = true;
        }

        System.Boolean CompletableGameplayAction.Complete
        {
            get { return complete; }
        }
    }
}

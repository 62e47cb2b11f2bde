/*
 * Drives anticipation on the next reel once enough reels have landed showing one symbol. Each
 * landed reel adds at most one to the count. While the count is at least AnticipateAfterCount, the
 * entry for the following reel shows its prefab and extends and speeds up that reel through
 * ReelBehavior.Anticipate. This replaces the prefab shown before. Start triggers fire once per
 * spin, and spin completion fires the end triggers and hides every prefab.
 */
using System;
using UnityEngine;
using TorvoNo;

namespace CallaZa
{
    [RequireComponent(typeof(SlotBehavior))]
    public class SingleSymbolMatchAnticipation : MonoBehaviour, SpinStartAction, ReelLandedAction, SpinCompleteAction, CompletableGameplayAction
    {
        [Serializable]
        private class AnticipationAnimationTrigger
        {
            public Animator Animator;
            public string AnticipationStartTrigger;
            public string AnticipationEndTrigger;
        }

        [SerializeField] int priority;
        [SerializeField] int SpinStartPriority;
        [SerializeField] int ReelLandedPriority;
        [SerializeField] int SpinCompletePriority;
        [SerializeField] uint SymbolId;
        [SerializeField] uint AnticipateAfterCount;
        [SerializeField] Anticipation[] AnticipationConfig;
        [SerializeField] AnticipationAnimationTrigger[] AnticipationAnimationTriggers;

        uint MatchCount;
        bool Anticipating;
        GameObject ActiveAnticipation;
        SlotBehavior Slot;

        private void Awake()
        {
            // Sorting orders the entries by ReelIndex, but the lookup below still scans them and
            // takes the first entry with the wanted index.
            Array.Sort(AnticipationConfig, (l, r) => { return l.ReelIndex.CompareTo(r.ReelIndex); });

            Slot = GetComponent<SlotBehavior>();
        }

        private void ResetMatchCount()
        {
            MatchCount = 0;
        }

        System.Int32 SpinStartAction.Priority
        {
            get { return SpinStartPriority; }
        }

        void SpinStartAction.OnSpinStart()
        {
            ResetMatchCount();
        }

        System.Int32 SpinCompleteAction.Priority
        {
            get { return SpinCompletePriority; }
        }

        void SpinCompleteAction.OnSpinComplete()
        {
            ResetAnimations();
        }

        System.Boolean CompletableGameplayAction.Complete
        {
            get { return true; }
        }

        private void ResetAnimations()
        {
            // The end triggers and hiding run only if anticipation began this spin.
            // ActiveAnticipation keeps its reference afterwards, but the object is inactive.
            if (Anticipating)
            {
                Array.ForEach(AnticipationAnimationTriggers, aat => aat.Animator.SetTrigger(aat.AnticipationEndTrigger));
                Array.ForEach(AnticipationConfig, ac => ac.Prefab.SetActive(false));
            }
            Anticipating = false;
        }

        System.Int32 ReelLandedAction.Priority
        {
            get { return ReelLandedPriority; }
        }

        void ReelLandedAction.OnReelLanded(int reel, TorvoNo.Symbol[] ss, bool slammed)
        {
            foreach (var s in ss)
            {
                if (s.Id == SymbolId)
                {
                    MatchCount++;
                    break;
                }
            }

            // Suppose AnticipateAfterCount is 2 and reels 0 and 1 match: reel 2's entry lights
            // when reel 1 lands. If reel 2 then lands without a match the count stays 2, so its
            // prefab goes off and reel 3's entry comes on. A value of 0 anticipates after every
            // landed reel.
            if (MatchCount >= AnticipateAfterCount)
            {
                if (ActiveAnticipation != null)
                {
                    ActiveAnticipation.SetActive(false);
                    ActiveAnticipation = null;
                }

                // don't show anticipation effects when slammed
                if (slammed)
                {
                    return;
                }

                for (int i = 0; i < AnticipationConfig.Length; i++)
                {
                    var ac = AnticipationConfig[i];
                    if (ac.ReelIndex == reel + 1)
                    {
                        ActiveAnticipation = ac.Prefab;
                        ActiveAnticipation.SetActive(true);

                        // Anticipate stores values that the next reel's timer reads after this
                        // reel stops spinning, and the speedup raises its scroll speed at once.
                        // Every entry's ReelIndex must stay within Slot.Reels.
                        Slot.Reels[reel + 1].Anticipate(ac.Duration, ac.Speedup);

                        // This flag keeps the start triggers to one firing per spin as
                        // anticipation moves from reel to reel.
                        if (!Anticipating)
                        {
                            Array.ForEach(AnticipationAnimationTriggers, aat => aat.Animator.SetTrigger(aat.AnticipationStartTrigger));
                            Anticipating = true;
                        }

                        break;
                    }
                }
            }
        }
    }
}

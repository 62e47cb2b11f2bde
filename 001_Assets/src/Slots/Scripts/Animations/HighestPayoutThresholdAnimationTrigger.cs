/*
 * After a spin that paid out, picks the highest configured tier the payout reaches as a multiple
 * of the slot's total bet, and plays that tier's fanfare. Playing a tier writes the payout to its
 * text, fires each animator's start trigger, plays its clip once and logs a win event to the
 * backend. The tier stays active until End or OnDisable sets the stop flag, or the next spin start
 * fires the end triggers directly. OnPayout stores the amount that OnSpinComplete reads, so the
 * payout callback must come before completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CallaZa
{
	// Triggers animations based on highest payout threshold triggered, based on the total bet amount set on SlotBehavior
	[RequireComponent(typeof(SlotBehavior), typeof(AudioSource))]
    public class HighestPayoutThresholdAnimationTrigger : AnimationControlBehavior, SpinStartAction, PayoutAction, SpinCompleteAction, CompletableGameplayAction
    {
		[Serializable]
		private class AnimationTriggers
		{
			public Animator Animator;
			public string StartTrigger;
			public string EndTrigger;
		}

		[Serializable]
		private class AnimationTriggerThreshold
		{
			public float TotalBetMultiplierThreshold;
			public MultiTextMeshPro PayoutText;
			public AnimationTriggers[] FanfareAnimations;
			public AudioClip Fanfare;
		}

		[SerializeField]
		private AnimationTriggerThreshold[] AnimationTriggerThresholds;

		[SerializeField]
		private int SpinStartPriority;
		[SerializeField]
		private int PayoutPriority;
		[SerializeField]
		private int SpinCompletePriority;

		private SlotBehavior Slot;

		private int PlayingIndex = -1;

		private Coroutine[] Animations = new Coroutine[0];
		private bool Stop = false;
		private bool Playing = false;
		private int Payout;

		void Awake()
		{
			Slot = GetComponent<SlotBehavior>();
            // Sorting descending is what makes FindIndex in TryTriggerAnimation return the highest
            // tier reached, e.g. thresholds 5, 20, 10 become 20, 10, 5.
            Array.Sort(AnimationTriggerThresholds, (l, r) => r.TotalBetMultiplierThreshold.CompareTo(l.TotalBetMultiplierThreshold));
        }

        void OnEnable()
        {
            Stop = false;
            Playing = false;
        }

        void OnDisable()
        {
            Stop = true;
            Playing = false;
            TryStopPlaying();
        }

        private void TryTriggerAnimation(int payout)
		{
			TryStopPlaying();
			Stop = false;

			// E.g. a payout of 1200 on a total bet of 100 gives 12, which passes 10 but not 20, so
			// the 10x tier plays; a multiple below every threshold gives index -1, and nothing
			// plays.
			float multiple = (float)payout / (float)Slot.TotalBet;

			PlayingIndex = Array.FindIndex(AnimationTriggerThresholds, att => att.TotalBetMultiplierThreshold <= multiple);

			if (PlayingIndex >= 0) {
				Playing = true;
				var att = AnimationTriggerThresholds[PlayingIndex];
				// N0 formats with the current culture's group separators and no decimals.
				att.PayoutText.SetText(payout.ToString("N0"));
				Animations = Array.ConvertAll(att.FanfareAnimations, tat => StartCoroutine(AnimateUntilSpinOrForcedEnd(tat)));
				GetComponent<AudioSource>().PlayOneShot(att.Fanfare);

				Dictionary<string, string> fireBaseDict = new Dictionary<string, string>();
				fireBaseDict.Add("label", "win amount as an integer");
				fireBaseDict.Add("value", this.Payout.ToString());
				BackendFactory.GetBackendInstance().LogEvent("Gameplay", "Win", fireBaseDict);
			}
		}

		private IEnumerator AnimateUntilSpinOrForcedEnd(AnimationTriggers tat)
		{
			tat.Animator.SetTrigger(tat.StartTrigger);

			// Waits until End or OnDisable sets Stop, then fires the end trigger on the same
			// animator.
			yield return new WaitUntil(ShouldStop);
			tat.Animator.SetTrigger(tat.EndTrigger);
		}

		private bool ShouldStop()
		{
			return Stop;
		}

		private void SetShouldStop()
		{
			Stop = true;
			Playing = false;
		}

		public override void End()
		{
			SetShouldStop();
		}

        public override bool IsPlaying
        {
            get
            {
				return Playing;
            }
        }

        /// <summary>
        /// Fires the playing tier's end triggers directly instead of waiting for the coroutines,
        /// and clears the index so a repeat call only clears Playing.
        /// </summary>
        private void TryStopPlaying()
		{
			if (PlayingIndex >= 0)
			{
				Array.ForEach(AnimationTriggerThresholds[PlayingIndex].FanfareAnimations, fa => {
					fa.Animator.SetTrigger(fa.EndTrigger);
				});
				PlayingIndex = -1;
			}
			Playing = false;
		}

        void SpinStartAction.OnSpinStart()
        {
            TryStopPlaying();
            Payout = 0;
        }

        int SpinStartAction.Priority
        {
            get
            {
                return SpinStartPriority;
            }
        }

        void PayoutAction.OnPayout(int payout)
        {
            Payout = payout;
        }

        int PayoutAction.Priority
        {
            get
            {
                return PayoutPriority;
            }
        }

        void SpinCompleteAction.OnSpinComplete()
        {
            // A spin with no payout reported leaves Payout at the zero set at spin start, so no
            // fanfare plays.
            if (Payout > 0)
            {
                TryTriggerAnimation(Payout);
            }
        }

        int SpinCompleteAction.Priority
        {
            get
            {
                return SpinCompletePriority;
            }
        }

        bool CompletableGameplayAction.Complete
        {
            get
            {
                return true;
            }
        }
    }
}

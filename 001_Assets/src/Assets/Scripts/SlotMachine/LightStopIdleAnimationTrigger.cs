/*
 * At each round start, a coroutine waits IdleSecondsBeforeTrigger and then fires every configured
 * Animator trigger. A light stop cancels the pending wait, so the triggers fire only if no light
 * stops within that time. Delay holds the running enumerator so the stop handler can find it.
 */
using System.Collections;
using UnityEngine;

namespace CallaZa
{
    public class LightStopIdleAnimationTrigger : MonoBehaviour, LightStoppedAction, RoundStartAction, CompletableGameplayAction
    {
        [SerializeField]
        private int RoundStartPriority;
        [SerializeField]
        private int LightStoppedPriority;
        [SerializeField]
        private float IdleSecondsBeforeTrigger; // for each round
        [SerializeField]
        AnimatorTrigger[] AnimatorTriggers;

        [System.Serializable]
        struct AnimatorTrigger
        {
            public Animator Animator;
            public string Trigger;
        }

        void LightStoppedAction.OnLightStopped()
        {
            StopCoroutine(Delay);
        }

        int LightStoppedAction.Priority { get { return LightStoppedPriority; } }

        void RoundStartAction.OnRoundStart()
        {
            StartCoroutine(Delay = TriggerAnimatorsAfterDelay());
        }

        int RoundStartAction.Priority { get { return RoundStartPriority; } }

        /// <summary>
        /// Starts as a NoOp enumerator rather than null, so a light stop before the first round has
        /// something to pass to StopCoroutine.
        /// </summary>
        IEnumerator Delay = Coroutines.NoOp();

        IEnumerator TriggerAnimatorsAfterDelay()
        {
            yield return new WaitForSeconds(IdleSecondsBeforeTrigger);

            // Fires in array order, each Animator receiving its paired trigger name.
            System.Array.ForEach(AnimatorTriggers, at => at.Animator.SetTrigger(at.Trigger));
        }

        /// <summary>
        /// Always reports complete; nothing waits on the delayed triggers.
        /// </summary>
        bool CompletableGameplayAction.Complete { get { return true; } }
    }
}

/*
 * Acts as a round-start action for LightStopGamePhase: it fires the inherited animation triggers
 * at its configured priority and always reports itself complete.
 */
using UnityEngine;

namespace CallaZa
{
    [RequireComponent(typeof(LightStopGamePhase))]
    public class RoundStartAnimationTrigger : MultipleAnimationsTriggerBehavior, RoundStartAction, CompletableGameplayAction
    {
        [SerializeField]
        private int RoundStartPriority;

        void RoundStartAction.OnRoundStart()
        {
            TriggerAnimations();
        }

        int RoundStartAction.Priority { get { return RoundStartPriority; } }
        bool CompletableGameplayAction.Complete { get { return true; } }
    }
}

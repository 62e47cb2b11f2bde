/*
 * Base for components that fire a list of inspector-set Animator triggers together; subclasses
 * call TriggerAnimations, which sets each entry's Trigger in array order.
 */
using System;
using UnityEngine;

namespace CallaZa
{
    public abstract class MultipleAnimationsTriggerBehavior : MonoBehaviour
    {
        [Serializable]
        public class AnimationTrigger
        {
            public Animator Animator;

            public string Trigger;
        }

        [SerializeField]
        private AnimationTrigger[] AnimationTriggers;

        protected void TriggerAnimations()
        {
            foreach (var at in AnimationTriggers)
            {
                at.Animator.SetTrigger(at.Trigger);
            }
        }
    }
}

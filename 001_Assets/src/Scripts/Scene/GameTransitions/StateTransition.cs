using UnityEngine;
using System;
using System.Collections;

namespace CallaZa {
    public class StateTransition : MonoBehaviour {

        // the states that we are supposed to transition from and to
        public GamePhase From, To;

        public virtual void Transition() {
            StartCoroutine(DoTransition());
        }

        private IEnumerator DoTransition() {
            PrioritizedTransitionAction[] actions = GetComponents<PrioritizedTransitionAction>();
            Array.Sort(actions, (l, r) => r.Priority.CompareTo(l.Priority));

            // wait for each action to complete, including any extra padding
            foreach (PrioritizedTransitionAction action in actions) {
                action.DoAction();

                while (!action.Complete()) {
                    yield return null;
                }

                if (action.PostActionDelay > 0) {
                    yield return new WaitForSeconds(action.PostActionDelay);
                }
            }
        }
    }
}

/*
 * Runs the assigned state transition when the sibling game phase completes.
 */
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(GamePhase))]
	public class OnCompleteStateTransition : MonoBehaviour {

		public StateTransition Transition;

		void Awake() {
			GamePhase From = GetComponent<GamePhase>();
			// The handler attaches to Transition.From, so a transition for another phase would
			// follow that phase's completion instead of this one's.
			if (From != Transition.From) {
				throw new System.InvalidProgramException("transition must apply to this game phase");
			}
		}

		void OnEnable() {
			Transition.From.OnPhaseComplete += DoTransition;
		}
		
		void OnDisable() {
			Transition.From.OnPhaseComplete -= DoTransition;
		}
		
		void DoTransition() {
			Transition.Transition();
		}
		
	}
}

/*
 * Starts the light-stop phase's first round when the action runs.
 */
using UnityEngine;

namespace CallaZa {
	public class StartFirstLightStopRoundAction : PrioritizedTransitionAction {

		[SerializeField]
		private LightStopGamePhase LightStopPhase;

		override public void DoAction() {
			LightStopPhase.StartFirstRound();
		}
	}
}

/*
 * Base class for game phases that announce completion; PhaseComplete raises OnPhaseComplete and
 * does nothing when no handler is subscribed.
 */
using UnityEngine;

public abstract class GamePhase : MonoBehaviour {
	public void PhaseComplete() {
		if(OnPhaseComplete != null)
			OnPhaseComplete();
	}

	public delegate void PhaseCompleted();

	public event PhaseCompleted OnPhaseComplete;
}

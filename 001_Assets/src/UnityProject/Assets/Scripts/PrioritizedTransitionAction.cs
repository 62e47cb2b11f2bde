/*
 * Base for transition actions. Subclasses do their work in DoAction, and Complete returns true
 * unless overridden by actions whose work takes time.
 */
using UnityEngine;

namespace CallaZa {
	public abstract class PrioritizedTransitionAction : MonoBehaviour {
		
		[SerializeField]
		public int Priority;

		[SerializeField]
		public float PostActionDelay;

		abstract public void DoAction();

		virtual public bool Complete() {
			return true;
		}

	}
}

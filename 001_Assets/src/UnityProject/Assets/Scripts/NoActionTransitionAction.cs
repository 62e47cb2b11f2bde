/*
 * DoAction does nothing, and Complete keeps its default of true.
 */
using UnityEngine;

namespace CallaZa {
	public class NoActionTransitionAction : PrioritizedTransitionAction {
		override public void DoAction() {}
	}
}

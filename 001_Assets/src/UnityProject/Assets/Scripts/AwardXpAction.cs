/*
 * Grants the configured experience amount through ExpManager and passes the anchor's world
 * position along with it.
 */
using UnityEngine;

namespace CallaZa {
	public class AwardXpAction : PrioritizedTransitionAction {

		[SerializeField]
		private ExpManager.EXP_AMOUNT ExpAmount;

		[SerializeField]
		private Transform ExpAnchor;

		#region implemented abstract members of PrioritizedTransitionAction
		public override void DoAction ()
		{
			ExpManager.AddExp(ExpAmount, ExpAnchor.position);
		}
		#endregion

	}
}

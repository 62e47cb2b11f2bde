/*
 * Base for priority-ordered spin-result changes, with empty pre-spin and pre-payout hooks for
 * subclasses and a Complete that is always true.
 */
using TorvoNo;
using UnityEngine;

namespace CallaZa {
	public abstract class PrioritizedSpinResultTransform : MonoBehaviour, HasPriority, CompletableGameplayAction {
		
		public abstract int Priority { get; }

		bool CompletableGameplayAction.Complete { get { return true; } }

		public virtual void PreSpinTransform(SpinResult sr) {
		}

		public virtual void PrePayoutTransform(SpinResult sr) {
		}
	}
}

/*
 * Fires a configured Animator trigger when a spin starts. An Inspector-set priority is reported as
 * its spin-start priority, and its Complete property always returns true.
 */
using UnityEngine;

namespace CallaZa
{
	[RequireComponent(typeof(SlotBehavior))]
	public class SpinStartAnimatorTrigger : MonoBehaviour, SpinStartAction, CompletableGameplayAction
	{
		[SerializeField]
		private Animator Animator;

		[SerializeField]
		private string Trigger;

		[SerializeField]
		private int SpinStartPriority;

		void SpinStartAction.OnSpinStart()
		{
			TriggerAnimator();
		}

		int SpinStartAction.Priority { get { return SpinStartPriority; } }

		private void TriggerAnimator()
		{
			Animator.SetTrigger(Trigger);
		}

		bool CompletableGameplayAction.Complete
		{
			get
			{
				return true;
			}
		}
	}
}

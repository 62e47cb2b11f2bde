/*
 * Sets an animator trigger when the slot signals a pending transition, then reports Complete as
 * false for HoldSeconds, so the slot's wait lasts as long as the animation is given to play.
 */
using System.Collections;
using UnityEngine;

namespace CallaZa
{
	[RequireComponent(typeof(SlotBehavior))]
	public class TransitionPendingAnimatorTrigger : MonoBehaviour, TransitionPendingAction, CompletableGameplayAction
	{
		[SerializeField]
		private Animator Animator;

		[SerializeField]
		private string Trigger;

		// how long the slot holds the transition while the animation plays
		[SerializeField]
		private float HoldSeconds;

		[SerializeField]
		private int TransitionPendingPriority;

		/// <summary>
		/// Set and cleared only by Hold; false before the first transition, so Complete is true
		/// then.
		/// </summary>
		private bool Holding;

		void TransitionPendingAction.OnTransitionPending()
		{
			Animator.SetTrigger(Trigger);
			StartCoroutine(Hold());
		}

		int TransitionPendingAction.Priority { get { return TransitionPendingPriority; } }

		private IEnumerator Hold()
		{
			Holding = true;
			yield return new WaitForSeconds(HoldSeconds);
			Holding = false;
		}

		bool CompletableGameplayAction.Complete
		{
			get
			{
				return !Holding;
			}
		}
	}
}

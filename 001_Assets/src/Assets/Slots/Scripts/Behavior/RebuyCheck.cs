/*
 * Tracks each spin's outcome through the slot's spin-start, payout and spin-complete callbacks,
 * and after a spin that paid nothing starts a coroutine that waits BustoutCheckDelaySeconds. The
 * flag resets at spin start, so only a payout reported between that start and its completion
 * suppresses the timer, and starting the next spin stops any pending timer.
 */
using System.Collections;

using UnityEngine;

namespace CallaZa
{
    [RequireComponent(typeof(SlotBehavior))]
    public class RebuyCheck : MonoBehaviour, SpinStartAction, PayoutAction, SpinCompleteAction, CompletableGameplayAction
    {
        [SerializeField]
        private int SpinStartPriority;

        [SerializeField]
        private int SpinCompletePriority;

		[SerializeField]
		private int PayoutPriority;

        [SerializeField]
        private float BustoutCheckDelaySeconds = 0.4f;

        private SlotBehavior Slot;

        private bool PaidOut;

        /// <summary>
        /// Starts as the enumerator from Coroutines.NoOp() so OnSpinStart has an enumerator to pass
        /// to StopCoroutine even before the first timer has run.
        /// </summary>
        private IEnumerator CheckTimer = Coroutines.NoOp();

        void Awake()
        {
            Slot = GetComponent<SlotBehavior>();
        }

        void SpinStartAction.OnSpinStart()
        {
            StopCoroutine(CheckTimer);
            // Without this reset, a payout from an earlier spin would keep suppressing the timer
            // on later losing spins.
            PaidOut = false;
        }

		void PayoutAction.OnPayout(int payout)
		{
			PaidOut = true;
		}

		void SpinCompleteAction.OnSpinComplete()
        {
            if (!PaidOut)
            {
                // The enumerator is stored before it starts so the next OnSpinStart can stop this
                // exact instance.
                StartCoroutine(CheckTimer = CheckBustoutOnDelay(BustoutCheckDelaySeconds));
            }
        }

        private IEnumerator CheckBustoutOnDelay(float delay)
        {
            // A delay of zero or less skips the wait, and the coroutine ends at once.
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
        }

        int SpinStartAction.Priority
        {
            get
            {
                return SpinStartPriority;
            }
        }

        int PayoutAction.Priority
        {
            get
            {
                return PayoutPriority;
            }
        }

        int SpinCompleteAction.Priority
        {
            get
            {
                return SpinCompletePriority;
            }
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

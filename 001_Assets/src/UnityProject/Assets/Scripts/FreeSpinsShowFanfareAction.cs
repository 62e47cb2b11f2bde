/*
 * Activates the free-spin payout fanfare and starts its enter animation and sound. The action
 * stays incomplete until the continue button is clicked, which triggers the exit animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CallaZa {
	public class FreeSpinsShowFanfareAction : PrioritizedTransitionAction {

		[SerializeField]
		private FreeSpinsBehavior FreeSpins;
		private bool complete;

		override public void DoAction() {
			FreeSpinPayoutFanfare fanfare = FreeSpins.GetComponent<FreeSpinPayoutCalculation>().PayoutFanfare;
			complete = false;
			fanfare.ContinueButton.onClick.AddListener(ContinueClicked);
			fanfare.gameObject.SetActive(true);
			fanfare.GetComponent<Animator>().SetTrigger("OnEnable");
			fanfare.GetComponent<AudioSource>().Play();
		}

		void ContinueClicked() {
			FreeSpinPayoutFanfare fanfare = FreeSpins.GetComponent<FreeSpinPayoutCalculation>().PayoutFanfare;
			// The handler unhooks itself so repeated runs don't stack listeners on the same
			// button.
			fanfare.ContinueButton.onClick.RemoveListener(ContinueClicked);
			fanfare.GetComponent<Animator>().SetTrigger("OnDisable");
			complete = true;
		}

		override public bool Complete() {
			return complete;
		}
	}
}

/*
 * Shows the bowling payout fanfare and waits for its continue button. The click hides the fanfare,
 * marks the action complete and shows only the balance, then after a delay hands control back to
 * the bonus-game controller.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CallaZa {
	public class BowlingShowFanfareAction : PrioritizedTransitionAction {

		[SerializeField]
		private SlingshotBowling Bowling;
		[SerializeField]
		private float waitTimeSceneCallback;
		private bool complete;

		override public void DoAction() {
		
			BowlingPayoutFanfare fanfare = this.Bowling.GetComponent<BowlingPayoutCalculation>().PayoutFanfare;
			complete = false;
			fanfare.ContinueButton.onClick.AddListener(ContinueClicked);
			fanfare.gameObject.SetActive(true);
			fanfare.GetComponent<Animator>().SetTrigger("OnEnable");
			fanfare.GetComponent<AudioSource>().Play();
		}

		void ContinueClicked() {
			BowlingPayoutFanfare fanfare = this.Bowling.GetComponent<BowlingPayoutCalculation>().PayoutFanfare;
			// Removing the listener keeps repeated runs of DoAction from stacking handlers on the
			// shared button.
			fanfare.ContinueButton.onClick.RemoveListener(ContinueClicked);
			fanfare.GetComponent<Animator>().SetTrigger("OnDisable");
			complete = true;
			StandaloneLevelController.Instance.StandaloneBonusgameController.ShowOnlyBalance(true);
			// Invoke looks the method up by name, so renaming InvokeContinue breaks the callback.
			Invoke("InvokeContinue", waitTimeSceneCallback);
		}

		private void InvokeContinue()
		{
			StandaloneLevelController.Instance.StandaloneBonusgameController.BonusGameCallback();
		}

		override public bool Complete() {
			return complete;
		}
	}
}

/*
 * Listens for Slot.OnBonusWon while enabled, and when the reported bonus reaches bonusThreshold it
 * awards experience, shows the celebration object, plays the start sound, stops autospin, pauses
 * free spins and hides the jackpot display. After celebrationTime seconds it replaces the
 * celebration with a bonus dialog parented to this object.
 */
using Firebase.Analytics;
using UnityEngine;

public class BonusListener : MonoBehaviour 
{
	[SerializeField] private int bonusThreshold;
	[SerializeField] private GameObject BonusCelebrationObject;
	[SerializeField] private GameObject BonusDialogPrefab;
	[SerializeField] private float celebrationTime = 1.0f;
	
	private SlotFreeSpinner FreeSpinner;
	private JackpotListener jackpots;

	private void OnEnable()
	{
		// The lookups run on every enable and either result may be null, so BonusWon checks both
		// before using them.
		FreeSpinner = FindObjectOfType<SlotFreeSpinner>();
		jackpots = FindObjectOfType<JackpotListener>();

		Slot.OnBonusWon += BonusWon;
	}

	private void OnDisable()
	{
		Slot.OnBonusWon -= BonusWon;
		FreeSpinner = null;
		jackpots = null;
	}

	private void BonusWon(int bonus)
	{
		Debug.Log("bonus threshold: " + bonusThreshold);
		if (bonus >= bonusThreshold)
		{
			ExpManager.AddExp(ExpManager.EXP_AMOUNT.SL_BONUS_START, BonusCelebrationObject.transform.position);
			BonusCelebrationObject.SetActive(true);
			SFXPlayer.Instance.PlayClip(BonusGameSounds.Instance.GetBonusStartSound());
			Invoke("ShowBonus", celebrationTime);

			AutospinMenu.AutoSpinning = false;

			if (FreeSpinner != null)
			{
				FreeSpinner.PauseFreespins(true);
			}

			if (jackpots != null)
			{
				jackpots.HideJackpot();
			}
		}
	}

	private void ShowBonus()
	{
		// If two qualifying bonuses queue ShowBonus before it runs, this cancels the other pending
		// call so only one dialog is created.
		CancelInvoke("ShowBonus");

		BonusCelebrationObject.SetActive(false);
		GameObject go = (GameObject)Instantiate(BonusDialogPrefab);
		go.SetParent(transform);
	}
}

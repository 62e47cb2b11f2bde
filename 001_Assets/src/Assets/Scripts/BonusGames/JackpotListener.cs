/*
 * Plays the jackpot effect after a spin whose win reaches at least the lowest multiple of the
 * total bet. It stops the effect on start and when the next spin begins, and hears Slot's static
 * spin events only while enabled.
 */
using UnityEngine;

public class JackpotListener : MonoBehaviour 
{
	// A win of at least this many times the total bet reaches each jackpot level, lowest first
	[SerializeField] private int[] JackpotBetMultiples = { 10, 25, 50 };

	private void Start()
	{
		HideJackpot();
	}

	private void OnEnable()
	{
		Slot.OnSpinBegin += SpinBegin;
		Slot.OnSpinDone += SpinDone;
	}

	private void OnDisable()
	{
		Slot.OnSpinBegin -= SpinBegin;
		Slot.OnSpinDone -= SpinDone;
	}

	public int GetJackpotLevelForCredits(int credits)
	{
		int totalBet = Slot.Instance.refs.credits.totalBet();
		if (totalBet <= 0)
		{
			return -1;
		}
		// Scanning from the highest level down makes the first match the highest level reached:
		// with a bet of 10 and a win of 300, 300 >= 500 fails and 300 >= 250 passes, giving level
		// 1.
		for (int i = JackpotBetMultiples.Length - 1; i >= 0; --i)
		{
			if (credits >= totalBet * JackpotBetMultiples[i])
			{
				return i;
			}
		}
		return -1;
	}

	public void HideJackpot()
	{
		if (Jackpot.Instance != null)
		{
			Jackpot.Instance.StopJackpot();
		}
	}

	private void SpinBegin(SlotWinData data)
	{
		HideJackpot();
	}

	private void SpinDone(int win, int totalBet)
	{
		if (win > 0 && GetJackpotLevelForCredits(win) >= 0 && Jackpot.Instance != null)
		{
			Jackpot.Instance.PlayJackpot();
		}
	}
}

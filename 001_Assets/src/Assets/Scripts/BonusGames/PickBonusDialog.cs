/*
 * Runs a pick-for-free-spins round. Start creates numberOfButtons buttons, gives each one a value
 * drawn through PopRand from a copy of pickValues, and subscribes to their events. Each pick
 * lowers numberOfPicks, and when it reaches zero every button's CanClick is cleared. Each finished
 * pick animation adds that button's spins to the total and lowers picksToComplete, and the last
 * one shows the total and the collect button. CollectSpins passes the total to the free spinner,
 * resumes free spins, plays the transition, hides the frame after half a second and destroys the
 * dialog after one second.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class PickBonusDialog : MonoBehaviour
{
	[SerializeField] private GameObject PickButtonPrefab;
	[SerializeField] private uint[] pickValues = new uint[] { 2, 2, 2, 2, 2, 3, 3, 3, 3, 5, 5, 10, 10, 15, 20 };
	[SerializeField] private uint numberOfPicks = 0;
	[SerializeField] private uint numberOfButtons = 0;
	private uint picksToComplete = 0;
	[SerializeField] private Transform ButtonContainer;
	[SerializeField] private SlotFreeSpinner FreeSpinner;
	[SerializeField] private GameObject CollectButton;
	[SerializeField] private TextContainer TotalText;
	[SerializeField] private GameObject Transition;
	[SerializeField] private GameObject Frame;

	private const string TotalTextTemplate = "Total FREE Spins: {0}";
	private const string PickTextTemplate = "Pick {0} and win!";
	
	private uint totalFreeSpins = 0;
	private List<BonusPickButton> PickButtons = new List<BonusPickButton>();


	private void UpdateTotal()
	{
		TotalText.SetText(string.Format(TotalTextTemplate, totalFreeSpins));
	}

	// Use this for initialization
	void Start ()
	{
		// Values are drawn from a copy, so the serialized pickValues array is left as it is.
		List<uint> values = new List<uint>(pickValues);
		for (int x = 0; x < numberOfButtons; x++)
		{
			var button = Instantiate(PickButtonPrefab) as GameObject;
			button.SetParent(ButtonContainer);

			var pickScript = button.GetComponent<BonusPickButton>();
			pickScript.Spins = values.PopRand();
			pickScript.OnPicked += OnPick;
			pickScript.OnPickAnimComplete += OnPickAnimComplete;
			PickButtons.Add(pickScript);
		}

		CollectButton.SetActive(false);
		TotalText.SetText(string.Format(PickTextTemplate, numberOfPicks));
		// A separate counter is kept because numberOfPicks drops on each click, before that pick's
		// animation has finished adding its spins.
		picksToComplete = numberOfPicks;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	private void OnPick(BonusPickButton button)
	{
		numberOfPicks--;
		if (numberOfPicks <= 0)
		{
			foreach (var pButton in PickButtons)
			{
				pButton.CanClick = false;
			}
		}
	}

	private void OnPickAnimComplete(BonusPickButton button)
	{				
		totalFreeSpins += button.Spins;
		picksToComplete--;
		if (picksToComplete <= 0)
		{
			FinishPicking();
		}
	}

	private void FinishPicking()
	{
		UpdateTotal();
		CollectButton.SetActive(true);
	}

	private void CollectSpins()
	{
		var spinner = FindObjectOfType<SlotFreeSpinner>();
		spinner.AddFreeSpins(totalFreeSpins);
		spinner.PauseFreespins(false);

		Transition.SetActive(true);
		Invoke("HideFrame", 0.5f);

		Destroy(gameObject, 1);
	}
	
	private void HideFrame()
	{
		Frame.SetActive(false);
	}
}

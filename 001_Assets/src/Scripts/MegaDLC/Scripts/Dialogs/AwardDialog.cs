/*
 * Shows a chip award message; on hide it notifies OnHide, then deposits the chips after dismissal.
 */
using System;
using UnityEngine;

public class AwardDialog : DialogInterface
{
	public event Action OnHide;
	public TextContainer message;

	public int Amount
	{
		get{ return amount; }
		set{ amount = value; }
	}
	private int amount;

	public override void Show()
	{
		// N0 groups digits and shows no decimals, so 12500 appears as 12,500 in English cultures.
		message.SetText("Awarded " + amount.ToString("N0") + " chips!");

		base.Show();
	}

	public bool showing = false;
	public override void Hide()
	{
		if(OnHide != null)
		{
			OnHide();
		}
		Dismiss(() => {
			SlotCredits.depositCredits(amount);
			showing = false;
		});
	}
}

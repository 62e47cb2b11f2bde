/*
 * A pickable button that shows its spin count. On an allowed click it raises OnPicked, locks
 * itself, starts its Animator and plays the pick sound, and OnAnimationComplete raises
 * OnPickAnimComplete.
 */
using System;
using UnityEngine;

public class BonusPickButton : MonoBehaviour
{
	[SerializeField] private TextContainer SpinNumberContainer;

	private uint _spins = 0;
	private bool _canClick = true;

	public uint Spins
	{
		get
		{
			return _spins;
		}
		set
		{
			// Setting Spins redraws the label straight away, so a value assigned after creation is
			// shown.
			_spins = value;
			Refresh();
		}
	}

	public event Action<BonusPickButton> OnPicked;
	public event Action<BonusPickButton> OnPickAnimComplete;

	public bool CanClick
	{
		get
		{
			return _canClick;
		}
		set
		{
			_canClick = value;
		}
	}

	public void Refresh()
	{
		if (SpinNumberContainer != null)
		{
			SpinNumberContainer.SetText(Spins.ToString());
		}
	}

	private void OnClick()
	{
		if (!CanClick)
		{
			return;
		}

		if (OnPicked != null)
		{
			OnPicked(this);
		}
		// The button locks only after OnPicked runs, so any later click returns early at the
		// CanClick check.
		CanClick = false;
		// Start button animation.
		GetComponent<Animator>().enabled = true;
		SFXPlayer.Instance.PlayClip(BonusGameSounds.Instance.GetBonusPickSound());
	}

	private void OnAnimationComplete()
	{
		Debug.Log("Animation Complete!");
		if (OnPickAnimComplete != null)
		{
			OnPickAnimComplete(this);
		}
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}

using System;
using UnityEngine;

public class DialogInterface : Dialog
{
	//PROPERTIES
	//the actions to trigger when showing or hiding this dialog I would rather have setters with events, but no getters
	//and fine tuning, and there are probably a million and one issues with exposing events ass a property with static
	//analysis/even more so than usual with events

	private Action _showAction;
	/// <summary>
	/// Write-once: after a non-null value is stored, later assignments are logged and ignored.
	/// </summary>
	public Action showAction
	{
		get { return this._showAction; }
		set 
		{ 
			if(_showAction == null)
				this._showAction = value; 
			else
				Debug.LogError("DialogInterface: attempted to set showAction after it has already been set");
		}
	}

	private Action _hideAction;
	public Action hideAction
	{
		get { return this._hideAction; }
		set 
		{
			if(this._hideAction == null)
				this._hideAction = value; 
			else
				Debug.LogError("DialogInterface: attempted to set hideAction after it has already been set");
		}
	}

	private bool _hiding;

	/// <summary>
	/// _hiding blocks a second Dismiss while the slide-out runs. An inactive object is skipped, and
	/// Show clears the flag.
	/// </summary>
	public virtual void Hide()
	{
		if(gameObject.activeInHierarchy && !_hiding)
		{
			_hiding = true;
			Dismiss(this.hideAction);
		}
	}

	public virtual void Show()
	{
		_hiding = false;
		Present(this.showAction);
	}

}

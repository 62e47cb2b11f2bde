/*
 * Keeps open dialogs on a static stack; a dialog opens on enable and closes on disable. Open wires
 * the buttons to raise OnAccept and OnCancel and can show the screen shade just behind the dialog.
 * Close undoes these steps and moves the shade behind the dialog that is now on top.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class PopUpDialog : MonoBehaviour {

	public bool BlockInputBehindMe = true;

	public bool DimScreenBehindMe = true;

	public tk2dUIItem btnAccept;
	public tk2dUIItem btnCancel;

	public event System.Action OnAccept;
	public event System.Action OnCancel;

	void BecomeTop()
	{
	}

    void OnEnable()
    {
        Open();
    }

    void OnDisable()
    {
        Close();
    }

	static List<PopUpDialog> sDialogStack = new List<PopUpDialog>();
	private bool opened = false;
	public void Open()
	{
		// The opened flag keeps button handlers from being added or removed twice.
		if (opened)
			return;
		opened = true;
        sDialogStack.Add(this);
		if (btnAccept != null)
		{
			btnAccept.OnClick += Accept;
		}
		if (btnCancel != null)
		{
			btnCancel.OnClick += Cancel;
		}
		if (DimScreenBehindMe)
		{
            ScreenShade.Show();
            ScreenShade.SetDepth(transform.position.z + 1f);
		}
	}

	public void Close()
	{
		if (!opened)
			return;
		opened = false;
        sDialogStack.Remove(this);
		if (btnAccept != null)
		{
			btnAccept.OnClick -= Accept;
		}
		if (btnCancel != null)
		{
			btnCancel.OnClick -= Cancel;
		}
		if (DimScreenBehindMe)
		{
            ScreenShade.Hide();
		}
        if (!sDialogStack.Empty() && sDialogStack.Last().DimScreenBehindMe)
        {
            ScreenShade.SetDepth(sDialogStack.Last().transform.position.z + 1f);
        }
	}

	void Accept()
	{
		if (OnAccept != null)
			OnAccept();
	}

	void Cancel()
	{
		if (OnCancel != null)
			OnCancel();
	}
}

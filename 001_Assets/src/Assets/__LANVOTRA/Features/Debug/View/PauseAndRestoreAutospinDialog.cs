using UnityEngine;

// A dialog that stops autospin while it is up and starts it again once it is closed
public class PauseAndRestoreAutospinDialog : DialogInterface
{
	private bool m_bRestoreAutospin = false;

	public override void Show()
	{
		m_bRestoreAutospin = m_bRestoreAutospin || AutospinMenu.AutoSpinning;
		AutospinMenu.AutoSpinning = false;
		base.Show();
	}

	public override void Hide()
	{
		base.Hide();
		if (m_bRestoreAutospin)
		{
			m_bRestoreAutospin = false;
			AutospinMenu.AutoSpinning = true;
		}
	}
}

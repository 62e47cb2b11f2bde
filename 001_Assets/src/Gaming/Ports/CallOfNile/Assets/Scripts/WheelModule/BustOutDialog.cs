/*
 * Dialog subclass whose public close action runs the base Cancel path.
 */
using UnityEngine;
using WTDialog;

public class BustOutDialog : WTDialog.Dialog {
	public void CloseBustOutDialog() {
		base.Cancel ();
	}
}

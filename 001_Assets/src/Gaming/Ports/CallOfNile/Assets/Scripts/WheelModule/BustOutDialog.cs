using UnityEngine;
using WTDialog;

public class BustOutDialog : Dialog {
	public void CloseBustOutDialog() {
		base.Cancel ();
	}
}

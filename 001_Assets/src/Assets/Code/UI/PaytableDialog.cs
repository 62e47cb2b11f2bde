/*
 * Opens the assigned paytable dialog through a single public Show method.
 */
using UnityEngine;
using TMPro;

namespace CallaZa {
	public class PaytableDialog : MonoBehaviour {
		
		[SerializeField] DialogInterface Paytable;
	
		public void Show() {
			Paytable.Show();
		}
	}
}

/*
 * Shows and hides a dialog by activating its GameObject; OnOpen is raised after activation,
 * OnClose before deactivation, and Cancel just closes.
 */
using System;
using UnityEngine;

namespace WTDialog {
	public class Dialog : MonoBehaviour {

		public event Action OnOpen;
		public event Action OnClose;

		public void Open () {
			gameObject.SetActive (true);
			if(OnOpen != null) {
				OnOpen ();
			}
		}

		public void Close () {
			if(OnClose != null) {
				OnClose ();
			}
			gameObject.SetActive (false);
		}

		protected void Cancel () {
			Close ();
		}
	}
}

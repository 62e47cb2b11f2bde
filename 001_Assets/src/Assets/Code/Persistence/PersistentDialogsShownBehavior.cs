/*
 * Base component that forwards the IAP dialog's shown and hidden events from the PersistentObjects
 * singleton to abstract subclass handlers, only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CallaZa {
	public abstract class PersistentDialogsShownBehavior : MonoBehaviour {
	
		void OnEnable() {
			PersistentObjects p = PersistentObjects.Instance;
			// With no singleton instance, nothing is subscribed and the handlers never run.
			if (p != null) {
				p.GetIAPDialog().OnDialogShown += OnDialogShown;
				p.GetIAPDialog().OnDialogHidden += OnDialogHidden;
			}
		}
	
		void OnDisable() {
			PersistentObjects p = PersistentObjects.Instance;
			if (p != null) {
				p.GetIAPDialog().OnDialogShown -= OnDialogShown;
				p.GetIAPDialog().OnDialogHidden -= OnDialogHidden;
			}
		}

		protected abstract void OnDialogShown();
		protected abstract void OnDialogHidden();
	}
}

using UnityEngine;
using UnityEngine.UI;

namespace CallaZa {
	public abstract class PersistentDialogsShownBehavior : MonoBehaviour {
	
		void OnEnable() {
			PersistentObjects p = PersistentObjects.Instance;
		}
	
		void OnDisable() {
			PersistentObjects p = PersistentObjects.Instance;
		}

		protected abstract void OnDialogShown();
		protected abstract void OnDialogHidden();
	}
}

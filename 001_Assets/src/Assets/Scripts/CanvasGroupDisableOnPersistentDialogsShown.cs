/*
 * Blocks input to the attached CanvasGroup while persistent dialogs are shown and re-enables it
 * once they are hidden.
 */
using UnityEngine;

namespace CallaZa {
	[RequireComponent(typeof(CanvasGroup))]
    public class CanvasGroupDisableOnPersistentDialogsShown : PersistentDialogsShownBehavior {
		protected override void OnDialogShown() {
			GetComponent<CanvasGroup>().interactable = false;
		}
		protected override void OnDialogHidden() {
			GetComponent<CanvasGroup>().interactable = true;
		}
	}
}

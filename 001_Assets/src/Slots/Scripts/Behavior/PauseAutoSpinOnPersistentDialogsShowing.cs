/*
 * Stops auto-spin on the required sibling AutoSpinButton while a persistent dialog is shown, and
 * restarts forced auto-spins once it is hidden.
 */
using UnityEngine;

namespace CallaZa
{
    [RequireComponent(typeof(AutoSpinButton))]
    public class PauseAutoSpinOnPersistentDialogsShowing : PersistentDialogsShownBehavior
    {
        protected override void OnDialogShown()
        {
            GetComponent<AutoSpinButton>().StopAutoSpin();
        }

        protected override void OnDialogHidden()
        {
            GetComponent<AutoSpinButton>().RestartForcedAutoSpins();
        }
    }
}

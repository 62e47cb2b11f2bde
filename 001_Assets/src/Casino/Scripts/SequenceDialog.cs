/*
 * Dialog that, when dismissed, presents every linked dialog whose result matches the dismiss
 * result, then resets result to -1.
 */
using UnityEngine;

public class SequenceDialog : UIDialog
{
    public int result = -1;
    [SerializeField]
    private LinkedDialog[] LinkedDialogs;

    [System.Serializable]
    private struct LinkedDialog
    {
        public UIDialog dialog;
        public int result;
    }

    public void Dismiss(int dismissResult)
    {
        result = dismissResult;
        Dismiss(OnDismiss);
    }

    public override void Dismiss()
    {
        Dismiss(OnDismiss);
    }

    void OnDismiss()
    {
        foreach(LinkedDialog ld in LinkedDialogs)
        {
            if (result == ld.result)
            {
                ld.dialog.Present();
            }
        }
        // After this reset, a plain Dismiss() only opens dialogs linked to -1.
        result = -1;
    }
}

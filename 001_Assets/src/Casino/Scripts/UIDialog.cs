using System;
using UnityEngine;

public class UIDialog : MonoBehaviour
{
    public event Action OnDismiss;

    public void Present()
    {
        gameObject.SetActive(true);
    }

    public virtual void Dismiss()
    {
        Dismiss(null);
    }

    protected void Dismiss(Action onDismissed)
    {
        // Listeners are told while the dialog is still up; they stop listening once it is disabled
        if (OnDismiss != null)
        {
            OnDismiss();
        }

        gameObject.SetActive(false);

        if (onDismissed != null)
        {
            onDismissed();
        }
    }
}

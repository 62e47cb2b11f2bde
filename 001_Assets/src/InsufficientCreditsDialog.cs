/*
 * Shows this object's dialog whenever a spin fails for lack of credits.
 */
using UnityEngine;

public class InsufficientCreditsDialog : MonoBehaviour 
{
	void Awake()
    {
        // Subscribing before hiding keeps the handler live while the object is inactive.
        Slot.OnSpinInsufficentCredits += CheckShow;
        gameObject.SetActive(false);
	}

    void OnDestroy()
    {
        Slot.OnSpinInsufficentCredits -= CheckShow;
    }

    private void CheckShow()
    {
        DialogInterface iface = (DialogInterface)this.GetComponent(typeof(DialogInterface));
        iface.Show();
    }

}

/*
 * Drives a locally shown ad: it logs an analytics event on start, can hide a supplied HUD canvas,
 * and on close counts the view, fires the ad callback, restores the HUD and destroys itself.
 */
using UnityEngine;

public class LocalAdController : MonoBehaviour {
    
    GameObject hudCanvas;

    public void CloseAd()
    {
        // The stored counter defaults to 0 when unset, so the first close stores 1.
        PlayerPrefs.SetInt("PBSLOTS_LocalWatched", PlayerPrefs.GetInt("PBSLOTS_LocalWatched", 0) + 1);
        PlayerPrefs.Save();

        AdsVideoManager.Instance.ApplyAdsCallback();

        if (hudCanvas != null)
        {
            hudCanvas.SetActive(true);
        }

        Destroy(gameObject);
    }

    public void SetHudCanvas( GameObject HudCanvas )
    {
        hudCanvas = HudCanvas;
        if ( hudCanvas != null )
        {
            hudCanvas.SetActive(false);
        }
    }

	void Start () {
        BackendFactory.GetBackendInstance().LogEvent("Gameplay", "localAdShown");
	}
}

/*
 * Shows or hides the jackpot display; Awake stores the most recently awakened instance for static
 * access through Instance.
 */
using UnityEngine;

public class Jackpot : MonoBehaviour 
{
	private static Jackpot instance;

    public static Jackpot Instance
    {
        get {return instance;}
    }

    private void Awake()
    {
		instance = this;
	}

    public void PlayJackpot()
    {
        this.transform.gameObject.SetActive(true);
    }

    public void StopJackpot()
    {
        this.transform.gameObject.SetActive(false);
    }
}

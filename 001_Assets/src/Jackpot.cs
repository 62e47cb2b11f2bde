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
         GameObject jackpot = ((Transform)this.transform).gameObject;
        jackpot.SetActive(true);
    }

    public void StopJackpot()
    {
         GameObject jackpot = ((Transform)this.transform).gameObject;
        jackpot.SetActive(false);
    }
}

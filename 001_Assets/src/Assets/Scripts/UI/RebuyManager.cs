/*
 * Tracks bust-outs and rebuy rewards for the slot game. Start requests a config that may replace
 * the reward list, the reset window, the bust threshold and the initial chip grant. Spin events
 * open the chip store. After a spin with no wins, this happens only when chips are below both the
 * total bet and the bust threshold. After a spin with insufficient credits, it always happens.
 * Each closed award dialog saves the bust-out time and counts one rebuy in the persistent blob,
 * and that count selects the reward from RebuyAmounts.
 */
using MiniJSON;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class RebuyManager : MonoBehaviour
{
	[SerializeField]
	private AwardDialog awardDialog;

	private const string rebuyKey = "sc-rebuys";

	private int BustoutTime = -1;
	private List<int> RebuyAmounts = new List<int>
	{
		2000,1000,500
	};

	private const int HOURTOSECONDS = 3600;

	private int bustoutThreshold= 500;//chip amount that counts as being busted
	private int rebuyResetTime = Slot.oneDay; //if not enough time has elapsed since your last bustout, reset number of rebuys to 0
	
	private bool configured = false;

	/// <summary>
	/// Reading this has a side effect: if the reset window has passed since the stored bust-out
	/// time, the count is written back as 0. For example, with a bust-out at t=1000 and a
	/// 3600-second window, the count reads 0 from t=4600 on.
	/// </summary>
	private int rebuys
	{
		get
		{
			BustoutTime = PersistentDataManager.GetBlobInt(SaveDataKeys.BlobID, SaveDataKeys.bustoutTimeKey, BustoutTime);
			if(GetCurrentTime() >= BustoutTime + rebuyResetTime)
			{
				PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.rebuyCountKey, 0);
			}
			return PersistentDataManager.GetBlobInt(SaveDataKeys.BlobID, SaveDataKeys.rebuyCountKey, 0);
		}
		set
		{
			// The comparison goes through the getter, which may reset first; an equal value is not
			// written again.
			if(value == rebuys)
				return;
			PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.rebuyCountKey, value);
				
		}
	}

	// Use this for initialization
	void Start ()
	{
		ConfigReader.GetConfig(rebuyKey, ProcessRebuyConfig);
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	public void OnEnable()
	{
		Slot.OnSpinDoneNoWins += BustOutCheck;
		Slot.OnSpinInsufficentCredits += InsufficientCreditsCheck;
	}
	
	public void OnDisable()
	{
		Slot.OnSpinDoneNoWins -= BustOutCheck;
		Slot.OnSpinInsufficentCredits -= InsufficientCreditsCheck;
	}
	
	void ProcessRebuyConfig(string json)
	{
		configured = true;
		// configured is set even without a config, so the defaults stay in force.
		if (json == null)
			return;
		Dictionary<string,object> dict = (Dictionary<string, object>)Json.Deserialize(json);
		if(dict.ContainsKey("rebuyamounts"))
		{
			List<object> amounts = (List<object>)dict["rebuyamounts"];
			RebuyAmounts.Clear();
			foreach(var item in amounts)
			{
				// Each config value is a string that is cast and parsed, so "1000" becomes 1000.
				RebuyAmounts.Add(Convert.ToInt32((string)item));
			}
		}
		if(dict.ContainsKey("rebuyresethours"))
		{
			// Hours become seconds, so "24" gives 86400.
			rebuyResetTime = Convert.ToInt32((string)dict["rebuyresethours"]) * HOURTOSECONDS;
		}
		if(dict.ContainsKey("bustoutthreshold"))
		{
			bustoutThreshold = Convert.ToInt32((string)dict["bustoutthreshold"]);
		}
		if(dict.ContainsKey("initialgrant"))
		{
			PersistentDataManager.InitialChipValue = Convert.ToInt32((string)dict["initialgrant"]);
		}
	}

	public bool isBusted()
	{
		// While the award dialog is showing, the player does not count as busted.
		return PersistentDataManager.GetChips() < bustoutThreshold && !awardDialog.showing;
	}

	public bool ShouldShowAdButton()
	{
		return isBusted() && rebuys < RebuyAmounts.Count;
	}

	public void BustOutCheck()
	{
		if(PersistentDataManager.GetChips() < Slot.Instance.refs.credits.totalBet() && isBusted())
		{
			PersistentObjects.Instance.GetIAPDialog().OpenChipstore();
		}
	}


	void InsufficientCreditsCheck()
	{
		IAPDialog.OpenTag = "bustout";
		PersistentObjects.Instance.GetIAPDialog().OpenChipstore();
		
	}
	public int GetInterstitialReward()
	{
		// The index is clamped to the last entry, so with the default list, three or more rebuys
		// give 500. An empty list falls back to 500.
		int ptr = Mathf.Min(rebuys, RebuyAmounts.Count - 1);
		if(RebuyAmounts.Count > 0)
			return RebuyAmounts[ptr];
		return 500;
	}

	public void ShowAwardDialog()
	{
		awardDialog.Amount = GetInterstitialReward();
		awardDialog.OnHide += AwardDialogClosed;
		awardDialog.showing = true;
		Debug.Log("showing rebuy interstitial");
		AnalyticsHelper.LogWatchStoreAd();
		// showing is set one second before Show runs, so isBusted is already false during that
		// delay.
		awardDialog.Invoke ("Show", 1f);
	}

	void AwardDialogClosed()
	{
		BustoutTime = GetCurrentTime();
		PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.bustoutTimeKey, BustoutTime);

		// The bust-out time was just saved as now, so the getter inside ++ does not reset the
		// count and the increment counts this rebuy.
		rebuys++;
		awardDialog.OnHide -= AwardDialogClosed;
	}

	private static int GetCurrentTime()
	{
		// Whole seconds since the Unix epoch, in UTC.
		return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	}
}

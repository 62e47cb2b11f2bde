// Stand-in for the AdColony ads SDK: requests in configured zones fill at once; showing logs, rewards and closes (no network).
// ADCOLONY_NO_FILL (zone ids, comma-separated) makes requests in those zones fail.
using System;
using System.Collections.Generic;

namespace AdColony
{
	public enum AdOrientationType
	{
		AdColonyOrientationAll
	}

	public class AppOptions
	{
		public AdOrientationType AdOrientation { get; set; }
	}

	public class AdOptions
	{
		public bool ShowPrePopup { get; set; }
		public bool ShowPostPopup { get; set; }
	}

	public class InterstitialAd
	{
		internal readonly AdOptions Options;

		internal InterstitialAd(string zoneId, AdOptions options)
		{
			ZoneId = zoneId;
			Options = options;
		}

		public string ZoneId { get; }
	}

	public static class Ads
	{
		// Every zone grants this reward when its ad has been shown.
		const string RewardName = "coins";
		const int RewardAmount = 1;

		static readonly HashSet<string> s_Zones = new HashSet<string>();
		static bool s_Configured;

		public static event Action<InterstitialAd> OnRequestInterstitial;
		public static event Action<string> OnRequestInterstitialFailedWithZone;
		public static event Action<string, bool, string, int> OnRewardGranted;
		public static event Action<InterstitialAd> OnClosed;

		public static void Configure(string appId, AppOptions options, params string[] zoneIds)
		{
			s_Zones.Clear();
			if (zoneIds != null)
				foreach (var zoneId in zoneIds)
					if (zoneId != null)
						s_Zones.Add(zoneId);
			s_Configured = true;
			UnityEngine.Debug.Log("AdColony configured: app " + appId + ", zones [" + string.Join(", ", s_Zones) + "]");
		}

		// Fills the request at once with a new ad for the zone; fails when the zone was not configured or has no fill.
		public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
		{
			var noFill = (Environment.GetEnvironmentVariable("ADCOLONY_NO_FILL") ?? "").Split(',', StringSplitOptions.TrimEntries);
			if (!s_Configured || zoneId == null || !s_Zones.Contains(zoneId) || Array.IndexOf(noFill, zoneId) >= 0)
			{
				UnityEngine.Debug.Log("AdColony: no ad for zone " + zoneId + (!s_Configured ? " (not configured)" : s_Zones.Contains(zoneId) ? " (no fill)" : " (zone not configured)"));
				OnRequestInterstitialFailedWithZone?.Invoke(zoneId);
				return;
			}
			OnRequestInterstitial?.Invoke(new InterstitialAd(zoneId, adOptions));
		}

		// "Shows" the ad: logs it, grants the zone's reward and closes it.
		public static void ShowAd(InterstitialAd ad)
		{
			if (ad == null)
			{
				UnityEngine.Debug.LogWarning("AdColony: ShowAd with no ad");
				return;
			}
			var options = ad.Options ?? new AdOptions();
			if (options.ShowPrePopup)
				UnityEngine.Debug.Log("AdColony: pre-popup for zone " + ad.ZoneId);
			UnityEngine.Debug.Log("AdColony: showing ad for zone " + ad.ZoneId);
			if (options.ShowPostPopup)
				UnityEngine.Debug.Log("AdColony: post-popup for zone " + ad.ZoneId);
			OnRewardGranted?.Invoke(ad.ZoneId, true, RewardName, RewardAmount);
			OnClosed?.Invoke(ad);
		}
	}
}

// The video ads' manager on the "LocalBackend" prefab, with its local config and the house ad it shows when no video
// ad is loaded: the ad with its countdown, then the close button.
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		// The config shipped inside the build, read when the streaming-assets one cannot be.
		const string LocalAdConfig = @"{ ""appid"": ""app0polarbowler"", ""HouseAdWaitTime"": 10000, ""HouseAdWaitTimeBustOut"": 15000,
			""AdTimerQuitGame"": 3000, ""timeSecondsGameplayWait"": 300,
			""AdsParams"": [ { ""frame"": -1, ""zoneId"": ""vz0rewarded"" }, { ""frame"": -2, ""zoneId"": ""vz0commercialbreak"" } ] }";

		static void AdsManager(GameObject backend) =>
			Add<AdsVideoManager>(backend, new { AndroidLocalAdParameters = new TextAsset(LocalAdConfig), OfflineAdReference = HouseAdPrefab() });

		static GameObject HouseAdPrefab() => Prefab("HouseAd", ad =>
		{
			var controller = Add<LocalAdController>(ad);
			Add<Image>(Obj("Art", ad.transform));
			var close = Obj("Close", ad.transform, false);
			Add<Button>(close);
			OnClick(close, controller, "CloseAd");
			var countdown = Add<TMPro.TextMeshProUGUI>(Obj("Countdown", ad.transform));
			Add<CountdownTimer>(ad, new { text = countdown, GameObjectToOperate = close });
		});
	}
}

/*
 * Plays the game from Init into the slot and checks the video ads the backend shows: the
 * commercial break after a win once the gameplay wait has passed, rewarded ads and their callback,
 * and the house ad that runs when a zone gets no ad. Play sets ADCOLONY_NO_FILL before the engine
 * starts, naming the zone that gets no ad in that run. ShowRewarded asks the backend for a
 * rewarded ad and keeps its reward in m_Reward, and Breaks counts the log lines of each commercial
 * break.
 */
using System;
using System.Linq;
using CallaZa;
using TMPro;
using UnityEngine;
using Xunit;
using static Example.Build;

namespace Tests
{
	// Video ads through the backend: the commercial break after a win, rewarded ads, and the house ad when the ad
	// network has no fill for a zone (the stand-in's ADCOLONY_NO_FILL).
	public class AdsTests : GameTest
	{
		/// <summary>
		/// Stays null until the rewarded callback runs, which lets the house-ad test check that no
		/// reward comes before Close is pressed.
		/// </summary>
		bool? m_Reward;

		static LocalBackend Backend => (LocalBackend)BackendFactory.GetBackendInstance();
		int Breaks => Log.Count(l => l == "AdColony: showing ad for zone vz0commercialbreak");

		void Play(string noFill = null)
		{
			// A null value removes the variable, so a plain Play() leaves every zone filled.
			Environment.SetEnvironmentVariable("ADCOLONY_NO_FILL", noFill);
			Engine.Start("Init");
			Run("wait 4");
			Run("click MainMenu/PlayButton");
			Run("wait 4");
		}

		void ShowRewarded(int frame) => Backend.ShowV4C(reward => m_Reward = reward, frame);

		[Fact]
		public void AWinPastTheGameplayWaitShowsTheCommercialBreakAndStopsAutoSpin()
		{
			Play();
			var slot = Find("Slot").GetComponent<SlotBehavior>();
			Run("click HUD/BetPanel/BetDown");
			slot.Slot.SetNextSpinResult(new[] { 7, 7, 2, 0, 4 });
			Run("click Slot/SpinButton");
			Run("wait 4");
			// This win comes before the gameplay wait is over, so no break is shown yet.
			Assert.Equal(0, Breaks);

			Run("wait 300");
			slot.Slot.SetNextSpinResult(new[] { 7, 7, 2, 0, 4 });
			// Holding the button for 1.1 s starts auto-spin; the win after the 300 s wait must
			// show the break and stop it.
			Run("hold Slot/SpinButton 1.1");
			Run("wait 3");
			Assert.Equal(1, Breaks);
			Assert.Contains("Firebase event Ads_showCommercialBreak", Log);
			var spins = Log.Count(l => l.StartsWith("Firebase event Gameplay_Spin"));
			Run("wait 10");
			// No spin is counted in the next 10 s, so auto-spin has stopped.
			Assert.Equal(spins, Log.Count(l => l.StartsWith("Firebase event Gameplay_Spin")));
			Assert.Null(Find("Slot/SpinButton").GetComponent<CallaZa.AutoSpinButton>().image.overrideSprite);
			// the next break waits its time again
			slot.Slot.SetNextSpinResult(new[] { 7, 7, 2, 0, 4 });
			Run("click Slot/SpinButton");
			Run("wait 4");
			Assert.Equal(1, Breaks);
		}

		// -1 is the rewarded frame; 0 is LocalBackend's default zone.
		[Theory]
		[InlineData(-1)]
		[InlineData(0)]
		public void ARewardedAdReturnsItsReward(int frame)
		{
			Play();
			ShowRewarded(frame);
			Assert.True(m_Reward);
			Assert.Contains("AdColony: showing ad for zone vz0rewarded", Log);
			Assert.DoesNotContain("Firebase event Gameplay_videoAdFailed", Log);
		}

		[Fact]
		public void AFailedRequestLeavesTheOtherZonesAdLoaded()
		{
			Play("vz0commercialbreak");
			Assert.True(AdsVideoManager.Instance.IsVideoAdAvailable(0));
			// Index 1 is the commercial-break zone named as unfilled; index 0 still has its ad
			// loaded.
			Assert.False(AdsVideoManager.Instance.IsVideoAdAvailable(1));
			ShowRewarded(-1);
			Assert.Contains("AdColony: showing ad for zone vz0rewarded", Log);
		}

		[Fact]
		public void WithNoFillTheHouseAdCountsDownThenClosesWithTheReward()
		{
			Play("vz0rewarded");
			ShowRewarded(-1);
			Assert.Contains("Firebase event Gameplay_videoAdFailed", Log);
			Run("call \"HouseAd(Clone)\" LocalAdController.SetHudCanvas HUD");
			Assert.False(Find("HUD").activeSelf);
			Run("wait 1");
			Assert.Contains("Firebase event Gameplay_localAdShown", Log);
			// the bust-out wait of a rewarded ad: 15 s
			Assert.Equal("14", Find("HouseAd(Clone)/Countdown").GetComponent<TextMeshProUGUI>().text);
			Assert.False(Find("HouseAd(Clone)/Close").activeSelf);
			// 14.1 s more brings the countdown to its end, yet the reward still waits for Close.
			Run("wait 14.1");
			Assert.False(Find("HouseAd(Clone)/Countdown").activeSelf);
			Assert.Null(m_Reward);
			Run("click \"HouseAd(Clone)/Close\"");
			Run("wait 0.1");
			Assert.True(m_Reward);
			Assert.Equal(1, PlayerPrefs.GetInt("PBSLOTS_LocalWatched"));
			Assert.True(Find("HUD").activeSelf);
			Assert.Throws<ArgumentException>(() => Find("HouseAd(Clone)"));
		}

		[Fact]
		public void ACountdownWithoutATargetCountsToTheEnd()
		{
			Engine.Start("Init");
			Run("wait 1");
			// Created inactive so CountdownTimer has its text field before the timer is enabled.
			var timer = Obj("Timer", null, false);
			var text = Add<TextMeshProUGUI>(Obj("Text", timer.transform));
			Add<CountdownTimer>(timer, new { text });
			timer.SetActive(true);
			Run("wait 10.1");
			Assert.True(timer.activeSelf);
			Assert.Equal("0", text.text);
			Assert.False(text.gameObject.activeSelf);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The daily Big Spin wheel, which the loading scene brings in when the player's daily spin is due, and buying
	// another spin through the store's billing.
	public class DailySpinTests : GameTest
	{
		/// <summary>
		/// The bought spin's store ID, as it appears in the purchase log lines.
		/// </summary>
		const string BigSpin = "com.valdefen.valdefencasino.special.bigspin";

		// Four wedges of three segments, their weights W0 to W3; the bought wheel always gives 10,000.
		const string WheelConfig = @"{
	""default"": {
		""segmentCount"": SEGMENTS,
		""animation"": [
			{ ""type"": ""rotateForDuration"", ""duration"": 1000, ""speed"": 720.0 },
			{ ""type"": ""interpolateRotateToTarget"", ""duration"": 1500, ""speedInitial"": 720.0, ""speedFinal"": 30.0, ""interpolationType"": ""quadraticEaseOut"", ""targetType"": ""end"", ""playWheelStopAudio"": true }
		],
		""wedges"": [
			{ ""textSpriteName"": ""text_250"", ""chipAward"": 250, ""segmentCount"": 3, ""weight"": W0 },
			{ ""textSpriteName"": ""text_750"", ""chipAward"": 750, ""segmentCount"": 3, ""weight"": W1 },
			{ ""textSpriteName"": ""text_respin"", ""respinAward"": 1, ""segmentCount"": 3, ""weight"": W2 },
			{ ""textSpriteName"": ""text_5000"", ""chipAward"": 5000, ""segmentCount"": 3, ""weight"": W3 }
		]
	},
	""buyWheel"": {
		""animation"": [ { ""type"": ""rotateToTarget"", ""duration"": 1000, ""speed"": 360.0, ""targetType"": ""end"" } ],
		""wedges"": [ { ""textSpriteName"": ""text_10000"", ""chipAward"": 10000, ""segmentCount"": 12, ""weight"": 1 } ]
	}
}";

		static string Wheel(string weights = "0100", int segments = 12)
		{
			// SEGMENTS is only the count the config claims; the wedges hold 12 whatever it says.
			var json = WheelConfig.Replace("SEGMENTS", segments.ToString());
			// Each weight is one digit of the string, so the string must hold four digits. "0100"
			// gives only the 750 wedge.
			for (int i = 0; i < 4; i++) json = json.Replace("W" + i, weights[i].ToString());
			return json;
		}

		static DailySpinManager.DailySpinStates State => DailySpinManager.SpinState;
		/// <summary>
		/// False when the parameter is missing as well as when it is false.
		/// </summary>
		static bool Param(string name) => Find("DailySpin").GetComponent<Animator>().Values.Any(v => v.Key == name && (bool)v.Value);
		static string Text(string name) => Find("DailySpin/Award/" + name).GetComponent<tk2dTextMesh>().text;

		static void Until(DailySpinManager.DailySpinStates state)
		{
			// At most 500 steps of 0.02 s, which is 10 s of game time.
			for (int i = 0; i < 500 && State != state; i++) Run("wait 0.02");
			Assert.Equal(state, State);
		}

		// A player past the tutorial's login step, at level 1 (a daily return reward of 1,000), into the lobby.
		void StartCasino(string wheel = null, string lastReward = null, int ftue = 9)
		{
			// Level 1's ChipReward of 1,000 is the ReturnBonus on the award screen.
			Configs(("sc-dailyspinconfig", wheel ?? Wheel()), ("sc-levelconfig", "{\"LevelRewards\": [{\"level\": 1, \"ChipReward\": 1000}]}"));
			// 9 is past the tutorial's login step; 2 is before it.
			PlayerPrefs.SetInt("FTUE", ftue);
			// The last reward time is kept in the save blob, stored under BlobID.
			if (lastReward != null) PlayerPrefs.SetString(SaveDataKeys.BlobID, "{\"lastReward\": \"" + lastReward + "\"}");
			Engine.Start("preloading_scene");
			Run("wait 1.5");
		}

		// The award sprite of the wedge whose middle stands at the top of the wheel, under the flipper.
		static string TopWedge()
		{
			var holder = Find("DailySpin/Wheel/WheelHolder").transform;
			var top = holder.GetComponentsInChildren<SpinWheelWedgeMediator>().Single(w =>
				Math.Abs(((w.RotationAroundWheel + holder.localRotation.eulerAngles.z) % 360f + 540f) % 360f - 180f) < w.DegreesInWedge / 2f);
			return top.transform.Find("Text").GetComponent<tk2dSprite>().CurrentSprite.name;
		}

		[Fact]
		public void TheWheelSpinsToTheChosenWedgeRespinsPaysTheTotalAndComesBackOnlyTheNextDay()
		{
			StartCasino(Wheel("0010"));
			Assert.Equal("lobby_scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.Equal(DailySpinManager.DailySpinStates.WAITING_TO_SPIN, State);
			Run("click DailySpin/TapToSpin");
			Run("wait 0.1");
			// the first spin lands on the respin wedge; the respin's draw lands on 750
			DailySpinModel.WheelData.Wedges[1].Weight = 1;
			DailySpinModel.WheelData.Wedges[2].Weight = 0;
			Until(DailySpinManager.DailySpinStates.SHOW_SPIN_COMPLETE);
			Assert.Equal(("text_respin", "0"), (TopWedge(), Text("SpinAward")));
			Until(DailySpinManager.DailySpinStates.SHOW_AWARD);
			Assert.Equal("text_750", TopWedge());
			// 750 + 0 + 1,000 = 1,750.
			Assert.Equal(new[] { "750", "0", "1,000", "1,750", "1,750" }, new[] { "SpinAward", "FriendBonus", "ReturnBonus", "Total", "Total/Shadow" }.Select(Text));
			Assert.Contains("WheelTick", Find("PersistentObjects(Clone)/SFXPlayer").GetComponentsInChildren<AudioSource>().SelectMany(s => s.Started));
			Assert.True(Param("totalAward"));

			Run("click DailySpin/Award/Collect");
			Assert.True(Param("awardComplete"));
			Run("call DailySpin DailySpinManager.AwardChips");
			// 25,000 starting chips plus the 1,750 total.
			Assert.Equal(25000 + 1750, PersistentDataManager.GetChips());
			Assert.NotNull(PersistentDataManager.GetBlobString(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey));

			// Restarted on the same day, the wheel stays off.
			Restart("preloading_scene");
			Run("wait 1.5");
			Assert.Equal(DailySpinManager.DailySpinStates.OFF, State);
			Assert.False(Param("moveWheelIn"));
		}

		[Fact]
		public void AnExtraSpinIsRefusedUnpaidAndWhenPaidPaysThePendingAwardAndBringsTheBoughtWheel()
		{
			StartCasino();
			Run("click DailySpin/TapToSpin");
			Until(DailySpinManager.DailySpinStates.SHOW_AWARD);
			Run("click DailySpin/Award/BuySpin");
			Assert.Contains("StoreDialog: purchase of " + BigSpin + " not made", Log);
			// An unpaid purchase gives no spin and does not pay the pending 1,750.
			Assert.Equal((0, 25000L), (DailySpinModel.NumBoughtSpinsAvailable, PersistentDataManager.GetChips()));
			Assert.Equal(DailySpinManager.DailySpinStates.SHOW_AWARD, State);

			Unibiller.Paid = true;
			Run("click DailySpin/Award/BuySpin");
			Assert.Contains("Firebase event Store_Purchase {sku=" + BigSpin + "}", Log);
			// Paying pays out the pending 1,750 and gives one bought spin.
			Assert.Equal((1, 25000L + 1750), (DailySpinModel.NumBoughtSpinsAvailable, PersistentDataManager.GetChips()));
			Assert.True(Param("BoughtNewSpin"));
			Run("wait 1.5");
			Assert.False(Param("BoughtNewSpin"));
			Assert.Equal(DailySpinManager.DailySpinStates.WAITING_TO_SPIN, State);

			Run("click DailySpin/TapToSpin");
			Until(DailySpinManager.DailySpinStates.SHOW_AWARD);
			// The bought wheel's only wedge pays 10,000, with no return bonus.
			Assert.Equal(("text_10000", "10,000", "0"), (TopWedge(), Text("Total"), Text("ReturnBonus")));
			Run("click DailySpin/Award/Collect");
			Run("call DailySpin DailySpinManager.AwardChips");
			Assert.Equal((0, 25000L + 1750 + 10000), (DailySpinModel.NumBoughtSpinsAvailable, PersistentDataManager.GetChips()));
		}

		// The weights choose the wedge, never one of weight 0, with its chips or respins; the stop falls in any of
		// its segments, the last one too. A segment count that disagrees with the wedges' is reported.
		[Fact]
		public void TheWeightsChooseTheWedgeAndTheStopFallsInAnySegmentOfIt()
		{
			StartCasino(Wheel("0310", 10));
			// 4 wedges of 3 segments make 12, against the 10 the config claims.
			Assert.Contains("ERROR: Config specifies wheel segment count of 10, actual wheel segment count 12", Log);
			var wins = Enumerable.Range(0, 200).Select(_ => DailySpinModel.GenerateSpinResult()).ToList();
			// With weights 3 and 1, the chance of missing either wedge in 200 draws is at most
			// (3/4)^200.
			Assert.Equal(new[] { 1, 2 }, wins.Select(r => r.WinIndex).Distinct().OrderBy(i => i));
			Assert.All(wins, r => Assert.Equal(r.WinIndex == 2 ? (1, 0L) : (0, 750L), (r.RespinCount, r.WinAmount)));

			// the 750 wedge spans 135 to 225 degrees, in segments of 30
			var wedges = Find("DailySpin/Wheel/WheelHolder").GetComponentsInChildren<SpinWheelWedgeMediator>().ToList();
			var segments = Enumerable.Range(0, 200).Select(_ =>
			{
				var result = new DailySpinResult { WinIndex = 1 };
				result.SetFinalRotation(wedges);
				// Segment index inside the wedge: a stop at 200 degrees gives floor(65 / 30) = 2.
				return (int)Math.Floor((result.FinalRotation - 135f) / 30f);
			});
			Assert.Equal(new[] { 0, 1, 2 }, segments.Distinct().OrderBy(s => s));
		}

		[Theory]
		[InlineData(null, 9, true)]     // never spun
		[InlineData(25.0, 9, true)]     // a day since the last reward
		[InlineData(2.0, 9, false)]     // the same day
		[InlineData(null, 2, false)]    // still in the tutorial, before its login step
		public void TheWheelComesInWhenTheLastRewardIsADayOldAndTheTutorialIsPastItsLogin(double? hoursAgo, int ftue, bool offered)
		{
			// The time is written in the current culture.
			StartCasino(lastReward: hoursAgo.HasValue ? DateTime.UtcNow.AddHours(-hoursAgo.Value).ToString() : null, ftue: ftue);
			Assert.Equal(offered, State == DailySpinManager.DailySpinStates.WAITING_TO_SPIN);
		}

		class Stop : DailySpinResult
		{
			/// <summary>
			/// Sets the protected target directly, so the step stops at 100 degrees without a drawn
			/// result.
			/// </summary>
			public Stop(float rotation) { m_fFinalRotation = rotation; }
		}

		// Each step runs from the defaults of the keys it leaves out; a step to the end stops on the chosen rotation,
		// from afar or from within a frame of it (it passes it, then snaps back on it the way it turns).
		[Theory]
		[InlineData("rotateForDuration", 0f, true)]
		[InlineData("interpolateRotateForDuration", 0f, true)]
		[InlineData("rotateToTarget", 0f, true)]
		[InlineData("interpolateRotateToTarget", 0f, true)]
		[InlineData("interpolateRotateToTarget", 95f, true)]
		[InlineData("interpolateRotateToTarget", 105f, false)]
		public void EachAnimationStepRunsFromItsDefaultsAndStepsToTheEndStopOnIt(string type, float start, bool clockwise)
		{
			var anim = WheelAnimFactory.CreateAnim(new Dictionary<string, object> { ["type"] = type, ["targetType"] = "end", ["clockwise"] = clockwise }, new Stop(100f));
			float rotation = start;
			int ms = 0;
			// The step's return is subtracted from the rotation, which is kept in 0 to 360: 5 - 10
			// gives 355. The loop runs at most 10 s in 20 ms frames.
			for (; !anim.Complete() && ms < 10000; ms += 20) rotation = ((rotation - anim.Update(20, rotation)) % 360f + 360f) % 360f;
			Assert.True(anim.Complete());
			// Duration steps run for their default 1,000 ms.
			if (type.EndsWith("Duration")) Assert.Equal(1000, ms);
			else Assert.Equal(100f, rotation, 2);
		}

		// Once the last reward is known to be today, no spin is pending and the daily login dialog may show.
		[Fact]
		public void NoSpinIsPendingOnceTheLastRewardIsKnownToBeToday()
		{
			// Written in the invariant culture, two hours ago.
			StartCasino(lastReward: DateTime.UtcNow.AddHours(-2).ToString(System.Globalization.CultureInfo.InvariantCulture));
			Assert.True(DailySpinModel.InitComplete);
			Assert.False(DailySpinManager.PossibleDailySpinPending());
		}

		// The reward time reads the same under any language: one saved before a change of language, and one saved after.
		[Fact]
		public void TheLastRewardTimeReadsUnderAnotherLanguage()
		{
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			try
			{
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
				// The saved time puts the month first; read as German day-month, its second field
				// is over 12.
				StartCasino(lastReward: "12/25/2025 10:00:00");
				Assert.Equal(DailySpinManager.DailySpinStates.WAITING_TO_SPIN, State);
				Run("click DailySpin/TapToSpin");
				Until(DailySpinManager.DailySpinStates.SHOW_AWARD);
				Run("click DailySpin/Award/Collect");
				// Restored before the restart, so the reward time collected under German is read
				// under the first culture; OFF shows it was read as today.
				System.Globalization.CultureInfo.CurrentCulture = culture;
				Restart("preloading_scene");
				Run("wait 1.5");
				Assert.True(DailySpinModel.InitComplete);
				Assert.Equal(DailySpinManager.DailySpinStates.OFF, State);
			}
			finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		}

		// A wheel without animation steps stops at once and pays; a bought spin without its own wheel is reported and
		// turns the wheel it has.
		[Fact]
		public void AWheelWithoutAnimationStepsPays()
		{
			// Renaming the key leaves the wheel with no animation steps; the default weights give
			// 750 + 1,000.
			StartCasino(Wheel().Replace("\"animation\"", "\"steps\""));
			Run("click DailySpin/TapToSpin");
			Until(DailySpinManager.DailySpinStates.SHOW_AWARD);
			Assert.Equal("1,750", Text("Total"));
		}

		[Fact]
		public void ABoughtSpinWithoutItsWheelIsReported()
		{
			// Renaming buyWheel leaves bought spins without their own wheel.
			StartCasino(Wheel().Replace("buyWheel", "giftWheel"));
			Run("click DailySpin/TapToSpin");
			Until(DailySpinManager.DailySpinStates.SHOW_AWARD);
			Unibiller.Paid = true;
			Run("click DailySpin/Award/BuySpin");
			Run("wait 1.5");
			Assert.Contains("DailySpinModel.InitModelFromConfig - ERROR! no configuration found for config key buyWheel", Log);
			Assert.Equal(DailySpinManager.DailySpinStates.WAITING_TO_SPIN, State);
		}
	}
}

/*
 * Plays the bonus games from Init with 5,000 chips: the light-stop and the picker, opened by debug
 * buttons or forced reel stops in the slot, and the bowling in its own scene after nine strikes.
 * Play seeds the balance in PlayerPrefs before starting the engine, and ToTheBowling builds on it
 * to reach the bowling scene, where Bowl drags the ball and sends collisions to a chosen number of
 * standing pins. The helpers read labels, recorded animator triggers and started sounds by object
 * path, and Balance reads the saved chips.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CallaZa;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.Build;

namespace Tests
{
	// The bonus games, played from Init with 5,000 chips at the maximum bet (250): the light-stop and the picker that
	// landings and the debug buttons open in the slot game, and the bowling that nine strikes open in its own scene.
	public class BonusGameTests : GameTest
	{
		static int Balance => PlayerPrefs.GetInt("playerData.PlayerBalance");
		static string Text(string path) => Find(path).GetComponent<TMP_Text>().text;
		/// <summary>
		/// The triggers set on that Animator in order, so an exact match also checks that nothing
		/// else was triggered.
		/// </summary>
		static List<string> Triggers(string path) => Find(path).GetComponent<Animator>().Triggered;
		static List<string> Sounds(string path) => Find(path).GetComponent<AudioSource>().Started;
		static StandaloneBonusgameController.BG_TYPE BonusType => StandaloneLevelController.Instance.StandaloneBonusgameController.CheckForBonusType();

		static void Play()
		{
			// Set before the engine starts so the run begins with 5,000 chips.
			PlayerPrefs.SetInt("playerData.PlayerBalance", 5000);
			Engine.Start("Init");
			Run("wait 4");
			Run("click MainMenu/PlayButton");
			Run("wait 4");
		}

		[Fact]
		public void TheLightStopRunsThreeRoundsThePlayerStopsAndCreditsTheFirstTwoTimesTheThird()
		{
			Play();
			Run("click DebugButtons/LightStop");
			Assert.False(Find("Slot/SpinButton").GetComponent<CallaZa.AutoSpinButton>().interactable);
			// The tiers pay 1, 2, 5 and 10 times the 250 bet: 250, 500, 1,250 and 2,500.
			Assert.Equal(new[] { "250", "500", "1,250", "2,500" }, Enumerable.Range(1, 4).Select(i => Text("LightStop/Paytable/Tier" + i)));
			Assert.Equal("ROUND 1", Text("LightStop/Title/Face"));
			Run("wait 1.5");
			// the lights have not run their minimum yet
			Run("click LightStop/Stop");
			// The press after 1.5 s left Round1 empty; the press at 2 s stops the head.
			Assert.Equal("", Text("LightStop/Round1/Amount"));
			Run("wait 0.5");
			Run("click LightStop/Stop");
			// the head stopped on a blue light (tier 1): one total bet
			Assert.Equal(("250", "250"), (Text("LightStop/Round1/Amount"), Text("LightStop/Round1/Tier/Face")));
			Assert.Equal(new Color(0, 0, 1), Find("LightStop/Running/Head/Glow").GetComponent<SpriteRenderer>().color);
			Assert.Contains("Win", Triggers("LightStop/Round1"));
			Assert.Contains("Cheer", Triggers("Mascot"));
			Assert.Equal(new[] { "LightsRunning", "LightStop" }, Sounds("LightStop/Game"));

			// round two on a red light (tier 4), round three on a yellow one (x2)
			Run("wait 3.5");
			// Each round raises the paytable: round two's tier 2 pays 1,000, and round three's
			// tier 4 is a multiplier, x5.
			Assert.Equal("1,000", Text("LightStop/Paytable/Tier2"));
			Run("wait 0.8");
			Run("click LightStop/Stop");
			Assert.Equal(Color.red, Find("LightStop/Running/Head/Glow").GetComponent<SpriteRenderer>().color);
			Assert.Equal(1.75f, Find("LightStop/Running/Head/Glow").transform.localScale.x);
			Run("wait 3.8");
			Assert.Equal("x5", Text("LightStop/Paytable/Tier4"));
			Run("click LightStop/Stop");
			// Round three's x2 doubles the first two rounds: (250 + 5,000) × 2 = 10,500.
			Assert.Equal(("250", "5,000", "2"), (Text("LightStop/Round1/Amount"), Text("LightStop/Round2/Amount"), Text("LightStop/Round3/Amount")));
			Assert.Equal("10,500", Text("LightStop/Total/Face"));
			// One more press closes the total; the credit lands within 2 s and the game closes 1.5
			// s later.
			Run("click LightStop/Stop");
			Run("wait 2");
			Assert.Equal(5000 + 10500, Balance);
			Run("wait 1.5");
			Assert.False(Find("LightStop").activeSelf);
			Assert.True(Find("Slot/SpinButton").GetComponent<CallaZa.AutoSpinButton>().interactable);
		}

		[Fact]
		public void ThePickerTakesTwoPicksThenStartsTheFreeSpinsWithThemAndRefusesMore()
		{
			Play();
			Run("click DebugButtons/Picker");
			// Read before picking; the picker's default weighted config gives only 3, 5 or 10.
			var amounts = Enumerable.Range(1, 5).Select(i => int.Parse(Text($"Picker/Option{i}/Amount"))).ToArray();
			Assert.All(amounts, a => Assert.Contains(a, new[] { 3, 5, 10 }));
			Run("click Picker/Option2");
			// A second press on a picked option adds no second Pick trigger and leaves it
			// disabled.
			Run("click Picker/Option2");
			Assert.Equal(new[] { "Reset", "Pick" }, Triggers("Picker/Option2"));
			Assert.False(Find("Picker/Option2").GetComponent<Button>().interactable);
			Run("click Picker/Option4");
			// Two picks are allowed, so the third press, on Option5, is refused.
			Run("click Picker/Option5");
			Assert.DoesNotContain("Pick", Triggers("Picker/Option5"));
			// The free spins get the sum of the two picked amounts, e.g. 5 and 10 give 15.
			Assert.Equal((amounts[1] + amounts[3]).ToString(), Text("FreeSpins/Remaining"));
			Run("wait 1.1");
			// The unpicked options reveal their amounts 1.1 s after the last pick.
			Assert.Contains("Reveal", Triggers("Picker/Option5"));
			Run("wait 2");
			Assert.False(Find("Picker").activeSelf);
			Assert.False(Find("Slot").activeSelf);
			Assert.True(Find("FreeSpins").activeSelf);
		}

		// Wilds on four reels open the light-stop, scatters on three the picker (four scatters, or three that bring the
		// ninth strike, open the free spins or the bowling first: SlotFeatureTests).
		[Theory]
		[InlineData(new[] { 1, 2, 3, 1, 7 }, "LightStop")]
		[InlineData(new[] { 4, 3, 5, 0, 0 }, "Picker")]
		public void ALandingInTheBaseGameOpensItsBonusRound(int[] stops, string round)
		{
			Play();
			// Forces the reel stops of the next spin, so the landing is the same in each run.
			Find("Slot").GetComponent<SlotBehavior>().Slot.SetNextSpinResult(stops);
			Run("click Slot/SpinButton");
			Run("wait 10");
			// Exactly the expected round is active and the other one is not.
			Assert.Equal(new[] { round }, new[] { "LightStop", "Picker" }.Where(r => Find(r).activeSelf));
		}

		[Theory]
		[InlineData("Explicit", "4,9,16,25,36")]
		[InlineData("RandomRange", "7,8")]
		[InlineData("Weighted", "6")]
		public void ThePickerFillsItsOptionsFromItsConfig(string config, string values)
		{
			Play();
			var picker = Find("Picker");
			// DestroyImmediate removes the default config at once, so the config added below is
			// the picker's only one when it opens.
			Object.DestroyImmediate(picker.GetComponent<WeightedValuePickerConfig>());
			if (config == "Explicit") Add<ExplicitPickerConfig>(picker, new { Picks = 1, Values = new[] { 4, 9, 16, 25, 36 } });
			if (config == "RandomRange") Add<RandomRangePickerConfig>(picker, new { Picks = 1, MinValue = 7, MaxValue = 8 });
			// The zero-weight 99 is never drawn, so every option shows 6.
			if (config == "Weighted") Add<WeightedValuePickerConfig>(picker, new { Picks = 1, WeightedValues = new[] { new { Weight = 0, Value = 99 }, new { Weight = 2, Value = 6 } } });
			Run("click DebugButtons/Picker");
			var shown = Enumerable.Range(1, 5).Select(i => Text($"Picker/Option{i}/Amount")).ToArray();
			if (config == "Explicit") Assert.Equal(values.Split(','), shown);
			else Assert.All(shown, s => Assert.Contains(s, values.Split(',')));
		}

		// Nine strikes (the eighth from the debug button, the ninth from three scatters): the game goes, the bowling
		// comes over the main menu, and its Play enables it.
		static void ToTheBowling()
		{
			Play();
			Run("click DebugButtons/Strikes");
			Find("Slot").GetComponent<SlotBehavior>().Slot.SetNextSpinResult(new[] { 4, 5, 3, 0, 0 });
			Run("click Slot/SpinButton");
			// 15 s covers the spin and the move into the bowling scene.
			Run("wait 15");
		}

		// A bowl: the ball pulled into the launch area and let go, then it hits that many of the standing pins.
		static void Bowl(int pins)
		{
			Run("drag Lane/Ball 0 -330");
			// ToArray fixes the chosen pins before any collision topples one, since IsToppled
			// would otherwise change while the query is walked.
			foreach (var pin in Find("Lane/Pins").GetComponentsInChildren<Pin>().Where(p => !p.IsToppled).Take(pins).ToArray())
				Run($"collide Lane/Ball Lane/Pins/{pin.transform.parent.name}/Pin 5");
			// Six seconds let the pins fall and the scoreboard take the bowl.
			Run("wait 6");
		}

		[Fact]
		public void NineStrikesOpenTheBowlingWhereThreeBowlsPayByTheRulesBeforeTheMenuComesBack()
		{
			ToTheBowling();
			Assert.Equal("PolarBowlerBonusGame", SceneManager.GetActiveScene().name);
			// The scene at build index 3 is unloaded once the bowling scene is active.
			Assert.False(SceneManager.GetSceneByBuildIndex(3).isLoaded);
			Assert.Equal(StandaloneBonusgameController.BG_TYPE.BOWLERGAME, BonusType);
			Assert.False(Find("BalanceHud/Balance").activeSelf);
			Assert.False(Find("Scoreboard").activeSelf);
			Run("click Intro/Play");
			Assert.False(Find("Intro").activeSelf);
			Assert.Contains("Firebase event BonusGame_TriggerGame", Log);
			// Frames 8 and 9 hold strikes whose scores need the tenth frame's bowls, so they show
			// ? until then.
			Assert.Equal(new[] { "30", "60", "90", "120", "150", "180", "210", "?", "?" }, Enumerable.Range(1, 9).Select(i => Text($"Scoreboard/Frame{i}/Score")));
			Assert.Contains("ForceOn", Triggers("Scoreboard/Frame9/Strike"));
			Assert.Equal("240", Text("Scoreboard/Frame10/Score"));

			// a strike, then three pins and a spare: 20 pins (200), a strike (250) and a spare (100)
			Bowl(10);
			Assert.Contains("Strike", Triggers("Scoreboard/Frame10/Ball1"));
			Assert.Equal(new[] { "BallRoll" }, Sounds("Lane/Ball"));
			Assert.Contains("PinFall", Sounds("Lane/Pins/Pin10/Pin"));
			Bowl(3);
			Assert.Equal("3", Text("Fanfare/Count"));
			// The three toppled pins are cleared, leaving 7 for the spare.
			Assert.Equal(7, Find("Lane/Pins").GetComponentsInChildren<Pin>().Length);
			Bowl(7);
			Assert.Contains("Spare", Triggers("Scoreboard/Frame10/Ball3"));
			// Frames 1 to 7 total 210; frame 8 adds 10 + 10 + 10 (240), frame 9 adds 10 + 10 + 3
			// (263), frame 10 adds 10 + 3 + 7 (283).
			Assert.Equal("283", Text("Scoreboard/Frame10/Score"));
			Assert.True(Find("Payout/Base").activeSelf);
			Assert.Equal("550", Text("Payout/Base/Amount/Face"));

			var before = Balance;
			Run("click Payout/Base/Continue");
			// The payout reaches the balance only when Continue is pressed.
			Assert.Equal(before + 550, Balance);
			Assert.Contains("Firebase event BonusGame_WinAmount", Log);
			Assert.True(Find("BalanceHud/Balance").activeSelf);
			Assert.False(Find("BalanceHud/Settings").activeSelf);
			Run("wait 6");
			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
			// Back in MainMenu, with the scene at build index 4 unloaded.
			Assert.False(SceneManager.GetSceneByBuildIndex(4).isLoaded);
			Assert.True(Find("MainMenu").activeSelf);
			Assert.True(Find("BalanceHud/Balance").activeSelf);
			Assert.Equal(StandaloneBonusgameController.BG_TYPE.NULL, BonusType);
			// the strikes are spent
			Run("click MainMenu/PlayButton");
			Run("wait 4");
			// The meter starts at 0 in the next game, so the nine strikes were used up.
			Assert.Equal(0, Find("StrikeMeter").GetComponent<MeterBehavior>().Value);
		}

		/// <summary>
		/// Scores follow the strike rules from 210 after frame 7: 3, 4 gives frame 8 10 + 10 + 3
		/// (233), frame 9 10 + 3 + 4 (250) and frame 10 7 (257). Payouts are 10 per pin, 250 per
		/// strike and 100 per spare: 2, 8, 1 pays 110 + 100 = 210, and 10, 3, 4 pays 170 + 250 =
		/// 420.
		/// </summary>
		[Theory]
		[InlineData(new[] { 10, 10, 10 }, "300", 2050)]   // 30 pins, three strikes and the perfect game's 4 x 250
		[InlineData(new[] { 3, 4 }, "257", 70)]           // open: no third bowl
		[InlineData(new[] { 2, 8, 1 }, "263", 210)]
		[InlineData(new[] { 10, 3, 4 }, "280", 420)]
		public void TheTenthFrameScoresThreeBowlsAfterASpareOrAStrikeAndPaysPinsSparesStrikes(int[] bowls, string score, int payout)
		{
			ToTheBowling();
			Run("click Intro/Play");
			var before = Balance;
			foreach (var pins in bowls) Bowl(pins);
			Assert.Equal(score, Text("Scoreboard/Frame10/Score"));
			var fanfare = score == "300" ? "Payout/PerfectGame" : "Payout/Base";
			Assert.Equal(payout.ToString("N0", CultureInfo.InvariantCulture), Text(fanfare + "/Amount/Face"));
			// The perfect game splits 2,050 into the base 300 + 750 = 1,050 and the bonus 1,000.
			if (score == "300") Assert.Equal(("1,050", "1,000"), (Text(fanfare + "/Base/Face"), Text(fanfare + "/Bonus/Face")));
			Run($"click {fanfare}/Continue");
			Assert.Equal(before + payout, Balance);
		}

		[Theory]
		[InlineData(0, -330, true)]
		[InlineData(0, -500, true)]    // past the launch area, down to the drag area's edge
		[InlineData(120, -230, false)]
		public void TheBallLaunchesOnlyFromTheLaunchArea(float x, float y, bool launched)
		{
			ToTheBowling();
			Run("click Intro/Play");
			Run($"drag Lane/Ball {x} {y}");
			Assert.Equal(launched, Sounds("Lane/Ball").Contains("BallRoll"));
			// Launched or not, the slingshot ends at (0, -200, 0).
			Assert.Equal(new Vector3(0, -200, 0), Find("Lane/Slingshot").transform.position);
		}

		[Fact]
		public void WithoutTheBowlerGameRegisteredTheBowlsStillPayByTheStandaloneRewards()
		{
			ToTheBowling();
			// With the registration gone, 3 + 4 pins still pay 10 each: 70.
			Run("call StandaloneLevelController StandaloneBonusgameController.UnregisterAll");
			Run("click Intro/Play");
			Bowl(3);
			Bowl(4);
			Assert.Equal("70", Text("Payout/Base/Amount/Face"));
		}

		[Fact]
		public void ThePinViewerShowsEveryPinOncePlayIsTapped()
		{
			ToTheBowling();
			Run("click Intro/Play");
			var viewer = Find("PinViewer").GetComponent<Camera>();
			Assert.True(viewer.gameObject.activeSelf);
			Assert.All(Find("Lane/Pins").GetComponentsInChildren<Pin>(), pin =>
			{
				// Each pin's screen point must lie within the viewer's pixel rectangle.
				var seen = viewer.WorldToScreenPoint(pin.transform.position);
				Assert.InRange(seen.x, 0, viewer.pixelWidth);
				Assert.InRange(seen.y, 0, viewer.pixelHeight);
			});
		}
	}
}

/*
 * Tests the bust-out wheel, reached from an empty slot balance or from the lobby's paid spin, and
 * the blackjack prize wheel, by driving the game and reading where each wheel stops. TopWedge
 * finds the wedge under the pointer from each wedge's angle plus the holder's own rotation. Chips
 * reads that wedge's award, which the tests match against the balance or chip count paid. Other
 * tests build wheels and animation steps directly to check weighted wedge choice, the segment a
 * stop lands in and how interpolation types change speed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using WheelModule;
using Xunit;
using static Example.Build;

namespace Tests
{
	// The bust-out wheel (the slot game's rescue and the lobby's wheel for an entry fee) and the blackjack prize wheel.
	public class WheelTests : GameTest
	{
		static int Balance => PlayerPrefs.GetInt("playerData.PlayerBalance");

		// The wedge whose middle stands at the top of the wheel, under the pointer.
		static Transform TopWedge(string holderPath, Func<Transform, (float rotation, float degrees)> wedgeAngles)
		{
			var holder = Find(holderPath).transform;
			// The wedge's rotation plus the holder's z angle is folded into -180 to 180: rotation
			// 350 on a holder at 20 gives 370 % 360 = 10, then (10 + 540) % 360 - 180 = 10. The +
			// 540 keeps C#'s negative remainders positive, so -30 stays -30. Single throws unless
			// exactly one wedge lies within half its width of the top.
			return holder.Cast<Transform>().Single(w =>
			{
				var (rotation, degrees) = wedgeAngles(w);
				var offset = ((rotation + holder.localRotation.eulerAngles.z) % 360f + 540f) % 360f - 180f;
				return Math.Abs(offset) < degrees / 2f;
			});
		}

		/// <summary>
		/// Awards show with thousands separators, so "10,000" parses to 10000 whatever the
		/// machine's culture.
		/// </summary>
		static long Chips(Transform wedge) =>
			long.Parse(wedge.Find("Chips").GetComponent<TMP_Text>().text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);

		static (float, float) BustOutWedge(Transform w)
		{
			var m = w.GetComponent<WheelModuleWedgeMediator>();
			// A bust-out wedge's width is its peg count times the degrees per segment.
			return (m.RotationAroundWheel, m.NumPegs * m.DegreesPerSegment);
		}

		static (float, float) BlackjackWedge(Transform w)
		{
			var m = w.GetComponent<BlackjackSpinWheelWedgeMediator>();
			return (m.RotationAroundWheel, m.DegreesInWedge);
		}

		// The chasing lights around the bust-out wheel that are lit.
		static int LitLights() => Find("BustOutCanvas/BustOutDialog/Lights").GetComponentsInChildren<UnityEngine.UI.Image>(true).Count(i => i.color.a > 0);

		/// <summary>
		/// Every award a bust-out wedge can show; the award read off the stopped wheel must be one
		/// of them.
		/// </summary>
		static readonly long[] BustOutAwards = { 1000, 2500, 1500, 5000, 2000, 10000 };

		[Fact]
		public void ABustOutSpinsTheWheelAndPaysTheWedgeItStopsOnOncePerBustOut()
		{
			PlayerPrefs.SetInt("playerData.PlayerBalance", 250);
			Engine.Start("Init");
			Run("wait 4");
			Run("click MainMenu/PlayButton");
			Run("wait 4");
			// one losing spin at the maximum bet takes it all
			Find("Slot").GetComponent<CallaZa.SlotBehavior>().Slot.SetNextSpinResult(new[] { 7, 7, 6, 0, 1 });
			Run("click Slot/SpinButton");
			Run("wait 4");
			Assert.Equal(0, Balance);
			var totalBet = Find("Slot/TotalBet").GetComponent<TextMeshPro>();
			// Two bust-outs in a row. After the first, the award is subtracted again to empty the
			// balance for the second. After the second, one spin at the lowest bet of 10 is taken
			// from the award.
			for (int bustOut = 0; bustOut < 2; bustOut++)
			{
				// the tap that finds the balance short even at the lowest bet opens the wheel, and its release spins it
				Run("click Slot/SpinButton");
				Assert.True(Find("BustOutCanvas/BustOutDialog").activeSelf);
				// The spin is already under way right after the tap, and half a second later
				// between 1 and 15 lights are lit.
				Assert.True(Find("BustOutCanvas/BustOutDialog/Wheel").GetComponent<WheelModule.WheelSpinAnimator>().SpinInProgress);
				Run("wait 0.5");
				Assert.InRange(LitLights(), 1, 15);
				Run("wait 5");
				var award = Chips(TopWedge("BustOutCanvas/BustOutDialog/Wheel/WheelHolder", BustOutWedge));
				Assert.Contains(award, BustOutAwards);
				Assert.Equal(award.ToString("N0"), Find("BustOutCanvas/BustOutDialog/WinText/Shadow").GetComponent<TextMeshProUGUI>().text);
				Assert.Equal(award, Balance);
				// red since the balance ran out, told of the award through the balance store
				Assert.Equal(Color.white, totalBet.color);
				Run("click BustOutCanvas/BustOutDialog/WinText/Collect");
				Assert.False(Find("BustOutCanvas/BustOutDialog").activeSelf);
				Assert.Equal(0, LitLights());
				if (bustOut == 0) PlayerDataController.Instance.SubtractBalance((int)award);
				else
				{
					Run("click Slot/SpinButton");
					Assert.Equal(award - 10, Balance);
				}
			}
		}

		[Theory]
		[InlineData(5000, true)]
		[InlineData(400, false)]    // short of the entry fee of 500: the wheel stays shut
		public void TheLobbyWheelTakesItsEntryFeeThenSpinsAndPays(int balance, bool paid)
		{
			PlayerPrefs.SetInt("playerData.PlayerBalance", balance);
			Engine.Start("Init");
			Run("wait 4");
			Run("click MainMenu/LobbyHud/WheelSpinButton");
			Assert.True(Find("MainMenu/FeeDialog").activeSelf);
			Assert.True(Find("MainMenu/FeeDialogBG").activeSelf);
			// Pay always closes the fee dialog; the wheel opens and 500 is taken only when the
			// balance covers it.
			Run("click MainMenu/FeeDialog/Pay");
			Assert.False(Find("MainMenu/FeeDialog").activeSelf);
			Assert.Equal(paid, Find("MainMenu/BustOutCanvasLobby/BustOutDialog").activeSelf);
			Assert.Equal(paid ? balance - 500 : balance, Balance);
			Run("wait 0.9");
			// At 0.9 seconds after paying, the wheel has not yet started to spin.
			Assert.False(Find("MainMenu/BustOutCanvasLobby/BustOutDialog/Wheel").GetComponent<WheelModule.WheelSpinAnimator>().SpinInProgress);
			Run("wait 6");
			var award = paid ? Chips(TopWedge("MainMenu/BustOutCanvasLobby/BustOutDialog/Wheel/WheelHolder", BustOutWedge)) : 0;
			Assert.False(Find("MainMenu/BustOutCanvasLobby/BustOutDialog").activeSelf);
			// After a paid spin the lobby HUD is hidden while the award is credited. Seven seconds
			// later it is back and the balance includes the award.
			Assert.Equal(paid, !Find("MainMenu/LobbyHud").activeSelf);
			Run("wait 7");
			Assert.Equal(balance - (paid ? 500 : 0) + award, Balance);
			Assert.True(Find("MainMenu/LobbyHud").activeSelf);
		}

		// A step whose interpolation type is left out speeds the wheel up as a linear ease-in does.
		[Fact]
		public void AStepWithoutAnInterpolationTypeSpeedsUpLinearly()
		{
			var anim = new WheelModule.WheelAnimInterpolateRotateForDuration(new SerializedAnimationStep { duration = 1000, speedFinal = 720, interpolationType = null });
			var linear = new WheelModule.WheelAnimInterpolateRotateForDuration(new SerializedAnimationStep { duration = 1000, speedFinal = 720, interpolationType = ConfigKeys.INTERP_TYPE_LINEAR_IN });
			// Fifty 20 ms steps cover the 1000 ms step; t only counts them. Each step's rotation
			// from the untyped step must equal the linear ease-in's.
			for (int t = 20; t <= 1000; t += 20) Assert.Equal(linear.Update(20, 0), anim.Update(20, 0));
			Assert.True(anim.Complete());
		}

		[Theory]
		[InlineData(1000)]     // the scene's config
		[InlineData(10000)]    // a spin longer than six seconds is cut short onto the chosen segment
		public void ThePrizeWheelSpinsOnATapTicksOnThePegsAndPaysTheWedgeUnderTheFlipper(int fullSpeedMs)
		{
			Engine.Start("BlackJack");
			Run("wait 0.5");
			Assert.Equal(DailySpinManager.DailySpinStates.OFF, Casino_BlackJack.BlackjackWheelSpinManager.SpinState);
			var manager = Find("BlackjackWheel").GetComponent<Casino_BlackJack.BlackjackWheelSpinManager>();
			// Rewrites the one-second duration in the wheel config text so the same test also runs
			// with a ten-second step. The config text must hold that exact substring, or nothing
			// changes.
			manager.wheelConfig = new TextAsset(manager.wheelConfig.text.Replace("\"duration\": 1000,", $"\"duration\": {fullSpeedMs},"));
			Run("click Table/PrizeWheelButton");
			Run("wait 0.1");
			Run("click BlackjackWheel/TapToSpin");
			var total = Find("BlackjackWheel/TotalBonusAmount");
			// Polls every 0.1 seconds for at most 70 steps, about seven seconds, until the award
			// total shows.
			for (int i = 0; i < 70 && !total.activeSelf; i++) Run("wait 0.1");
			var top = TopWedge("BlackjackWheel/Wheel/WheelHolder", BlackjackWedge);
			var award = Chips(top);
			Assert.Equal(award.ToString("N0"), total.GetComponentInChildren<TextMeshPro>().text);
			Assert.Equal(new[] { top.Find("Highlight") }, Find("BlackjackWheel/Wheel/WheelHolder").GetComponentsInChildren<Transform>().Where(t => t.name == "Highlight"));
			Assert.Contains("WheelTick", Find("SFXPlayer").GetComponentsInChildren<AudioSource>().SelectMany(s => s.Started));
			Assert.Equal(25000, PersistentDataManager.GetChips());
			Run("wait 2.1");
			// The chip count stays at 25000 while the award shows and rises by the award 2.1
			// seconds later, when the wheel has been triggered out.
			Assert.Equal(25000 + award, PersistentDataManager.GetChips());
			Assert.Contains("BJwheel_out", manager.GetComponent<Animator>().Triggered);
		}

		// Weights pick the wedge (none of weight 0), and the stop falls in any of its segments, the last one too.
		[Fact]
		public void TheWeightsChooseTheWedgeAndAnySegmentOfItCanBeTheStop()
		{
			Engine.Start("BlackJack");
			Run("wait 0.5");
			var holder = Obj("WheelHolder");
			var wheel = Add<WheelModule.WheelSpinAnimator>(Obj("Wheel"), new
			{
				WedgePrefab = Prefab("Wedge", w => Add<WheelModuleWedgeMediator>(w)),
				WheelHolder = holder,
				Wedges = new List<WheelModule.WedgeModel>
				{
					new WheelModule.WedgeModel { chipAward = 1, segmentCount = 3, weight = 0 },
					new WheelModule.WedgeModel { chipAward = 2, segmentCount = 3, weight = 5 },
					new WheelModule.WedgeModel { chipAward = 3, segmentCount = 3, weight = 0 },
				},
			});
			wheel.StartSpinAnimation();
			// Wedges 0 and 2 have weight 0, so wedge 1 with award 2 must be chosen.
			Assert.Equal((1, 2L), (wheel.SpinResult.WinIndex, wheel.SpinResult.WinAmount));
			var wedges = holder.GetComponentsInChildren<WheelModuleWedgeMediator>().ToList();
			// Nine segments of 40 degrees each. The test puts wedge 1's start at 240 - 60 = 180,
			// so 200 random stops from 180 to 300 give indices 0, 1 and 2. Seeing all three shows
			// the last segment can be hit.
			Assert.Equal(new[] { 0, 1, 2 }, Segments(() => { var r = new SpinResultData { WinIndex = 1 }; r.SetFinalRotationRandom(wedges); return r.FinalRotation; }, 240f - 60f, 40f));

			var blackjack = Find("BlackjackWheel/Wheel/WheelHolder").GetComponentsInChildren<BlackjackSpinWheelWedgeMediator>().ToList();
			// The same check on the blackjack wheel: a start of 120 - 30 = 90 with 15-degree
			// segments, so stops from 90 to 150 give indices 0 to 3.
			Assert.Equal(new[] { 0, 1, 2, 3 }, Segments(() => { var r = new BlackjackWheelSpinModel.BlackjackSpinResult { WinIndex = 1 }; r.SetFinalRotation(blackjack); return r.FinalRotation; }, 120f - 30f, 15f));
			BlackjackWheelSpinModel.ConfigKey = "{\"segmentCount\": 4, \"wedges\": [{\"backgroundSpriteName\": \"Red\", \"textSpriteName\": \"\", \"chipAward\": 1, \"respinAward\": 0, \"segmentCount\": 2, \"weight\": 0}, {\"backgroundSpriteName\": \"Red\", \"textSpriteName\": \"\", \"chipAward\": 2, \"respinAward\": 0, \"segmentCount\": 2, \"weight\": 1}], \"animation\": []}";
			// With this config only the second wedge has weight, so all twenty draws land on index
			// 1.
			Assert.All(Enumerable.Range(0, 20), _ => Assert.Equal(1, BlackjackWheelSpinModel.GenerateSpinResult().WinIndex));
		}

		// The segments, counted from the wedge's start, that many stops fall in.
		static int[] Segments(Func<float> stop, float wedgeStart, float segmentDegrees) =>
			Enumerable.Range(0, 200).Select(_ => (int)Math.Floor((stop() - wedgeStart) / segmentDegrees)).Distinct().OrderBy(s => s).ToArray();

		// The table's call shows the prize wheel, a tap spins it; true once its award shows.
		static bool SpinPrizeWheel(float seconds = 7f)
		{
			Run("click Table/PrizeWheelButton");
			Run("wait 0.1");
			Run("click BlackjackWheel/TapToSpin");
			var total = Find("BlackjackWheel/TotalBonusAmount");
			// Makes seconds * 10 polls of 0.1 seconds; the result tells whether the award showed
			// within that time.
			for (int i = 0; i < seconds * 10 && !total.activeSelf; i++) Run("wait 0.1");
			return total.activeSelf;
		}

		static Transform HighlightedWedge() =>
			Find("BlackjackWheel/Wheel/WheelHolder").GetComponentsInChildren<Transform>().Single(t => t.name == "Highlight").parent;

		[Fact]
		public void AWheelOfFourWedgesSwitchedToSixStillFindsTheWedgeUnderTheFlipper()
		{
			Engine.Start("BlackJack");
			Run("wait 0.5");
			var manager = Find("BlackjackWheel").GetComponent<Casino_BlackJack.BlackjackWheelSpinManager>();
			var six = manager.wheelConfig;
			// the first two wedges dropped
			manager.wheelConfig = new TextAsset(string.Join("\n", six.text.Split('\n').Where(l => !l.Contains("\"chipAward\": 100,") && !l.Contains("\"chipAward\": 250,"))).Replace("\"segmentCount\": 24", "\"segmentCount\": 16"));
			Assert.True(SpinPrizeWheel());
			Run("wait 2.1");
			manager.wheelConfig = six;
			Assert.True(SpinPrizeWheel());
			// The holder must have rebuilt to six wedges, and the highlight must still sit on the
			// wedge the angles put at the top.
			Assert.Equal(6, Find("BlackjackWheel/Wheel/WheelHolder").transform.childCount);
			Assert.Same(TopWedge("BlackjackWheel/Wheel/WheelHolder", BlackjackWedge), HighlightedWedge());
		}

		[Fact]
		public void ThePrizeWheelStaysOutOnceItHasMovedOut()
		{
			Engine.Start("BlackJack");
			Run("wait 0.5");
			Assert.True(SpinPrizeWheel());
			Run("wait 2.5");
			Assert.Equal("BJwheel_out", Find("BlackjackWheel").GetComponent<Animator>().Triggered.Last());
		}

		// The table's call during a spin starts the wheel over; the next spin plays only its own three seconds.
		[Fact]
		public void ASpinCutShortLeavesNoStepsForTheNextSpin()
		{
			Engine.Start("BlackJack");
			Run("wait 0.5");
			// Half a second is too short for the award to show, so the second call comes mid-spin.
			// The next spin must then finish within 3.2 seconds.
			Assert.False(SpinPrizeWheel(0.5f));
			Assert.True(SpinPrizeWheel(3.2f));
			Assert.Same(TopWedge("BlackjackWheel/Wheel/WheelHolder", BlackjackWedge), HighlightedWedge());
		}

		[Theory]
		[InlineData(ConfigKeys.INTERP_TYPE_LINEAR_IN, true)]
		[InlineData(ConfigKeys.INTERP_TYPE_QUAD_IN, true)]
		[InlineData(ConfigKeys.INTERP_TYPE_CUBIC_IN, true)]
		[InlineData(ConfigKeys.INTERP_TYPE_LINEAR_OUT, false)]
		[InlineData(ConfigKeys.INTERP_TYPE_QUAD_OUT, false)]
		[InlineData(ConfigKeys.INTERP_TYPE_CUBIC_OUT, false)]
		public void EaseInSpeedsTheWheelUpAndEaseOutSlowsItDown(string interpolation, bool speedsUp)
		{
			var anim = new WheelModule.WheelAnimInterpolateRotateForDuration(new SerializedAnimationStep { duration = 1000, speedFinal = 720, interpolationType = interpolation });
			// Compares the speed in the first 20 ms with that in the last: ease-in ends faster and
			// ease-out slower, and every type completes at 1000 ms.
			var first = Math.Abs(anim.Update(20, 0));
			for (int t = 40; t < 1000; t += 20) anim.Update(20, 0);
			var last = Math.Abs(anim.Update(20, 0));
			Assert.Equal(speedsUp, last > first);
			Assert.True(anim.Complete());
		}
	}
}

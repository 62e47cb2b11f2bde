using System;
using System.Collections.Generic;
using System.Linq;
using CallaZa;
using TMPro;
using UnityEngine;
using Xunit;
using static Example.Build;

namespace Tests
{
	// The slot's features, played from Init. The base reels carry 0 Bear, 1 Penguin, 2 Seal, 3 Wild, 4 Fish, 5 Scatter,
	// 6 Penguin, 7 Fish; the free-spin reels 0 Wild, 1 Fish, 2 Penguin, 3 Seal, 4 Fish (a bear on the middle reel),
	// 5 Scatter, 6 Penguin, 7 Fish. A stop shows that symbol and the next two.
	public class SlotFeatureTests : GameTest
	{
		SlotBehavior m_Slot;
		FreeSpinsBehavior m_FreeSpins;

		/// <summary>
		/// The balance goes into the prefs before Init starts, so the game loads 5000. Each
		/// bet-down steps down from the starting total bet of 250: one gives 100 (5 lines of 20),
		/// four give the lowest bet of 10 on the middle line only.
		/// </summary>
		void Play(int betDowns = 0)
		{
			PlayerPrefs.SetInt("playerData.PlayerBalance", 5000);
			Engine.Start("Init");
			Run("wait 4");
			Run("click MainMenu/PlayButton");
			Run("wait 4");
			m_Slot = Find("Slot").GetComponent<SlotBehavior>();
			m_FreeSpins = Find("FreeSpins").GetComponent<FreeSpinsBehavior>();
			for (int i = 0; i < betDowns; i++) Run("click HUD/BetPanel/BetDown");
		}

		static long Balance => BalanceStore.Instance.Balance;
		/// <summary>
		/// Free spins log this event too, so one base spin and eight free spins count as nine.
		/// </summary>
		int Spins => Log.Count(l => l.StartsWith("Firebase event Gameplay_Spin"));
		static string Text(string path) => Find(path).GetComponent<TextMeshPro>().text;
		static string[] Triggers(string path) => Find(path).GetComponent<Animator>().Triggered.ToArray();
		static List<string> Sounds(string path) => Find(path).GetComponent<AudioSource>().Started;
		static MeterBehavior Meter => Find("StrikeMeter").GetComponent<MeterBehavior>();
		StickySymbol Sticky => m_FreeSpins.GetComponent<StickySymbol>();

		static void Until(Func<bool> done)
		{
			// Polls every 0.1 seconds and fails after 200 polls, about 20 seconds of game time.
			for (int frames = 0; !done(); frames++)
			{
				Assert.True(frames < 200, "timed out");
				Run("wait 0.1");
			}
		}

		// Forces the stops of the next free spins, each set once the spin before has started.
		void FreeSpins(params int[][] stops)
		{
			foreach (var s in stops)
			{
				// The count is read before the result is set. Waiting for it to rise keeps the
				// next stops from replacing these before a spin has taken them.
				var spins = Spins;
				m_FreeSpins.GetComponent<SlotBehavior>().Slot.SetNextSpinResult(s);
				Until(() => Spins > spins);
			}
		}

		// The debug button's four free spins, past the banner.
		void ForceFreeSpins()
		{
			Run("click DebugButtons/FreeSpins");
			Run("wait 1");
			Run("click FreeSpinsIntro/Continue");
		}

		[Fact]
		public void TheDebugButtonsForceTheBonusAndTheFreeSpinsThroughTransitionsThatRunTheirActionsInTurn()
		{
			Play();
			// Holding past a second starts auto-spin, which the forced free spins stop; only the
			// one spin already begun is counted.
			Run("hold Slot/SpinButton 1.1");
			Run("click DebugButtons/FreeSpins");
			// the base game stops and locks, the banner drops and shows its parts one after another
			Assert.False(Find("Slot/SpinButton").GetComponent<CallaZa.AutoSpinButton>().interactable);
			Assert.False(Find("HUD/BetPanel").GetComponent<CanvasGroup>().interactable);
			Assert.Equal(Vector3.zero, Find("FreeSpinsIntro").transform.localPosition);
			Assert.Equal(new[] { "FreeSpinsSting", "BannerDing" }, Sounds("Transitions/FreeSpins"));
			Assert.Equal(new[] { "Show" }, Triggers("FreeSpinsIntro/Title"));
			Assert.Empty(Triggers("FreeSpinsIntro/Tens"));
			Run("wait 0.35");
			Assert.Equal(new[] { "Show" }, Triggers("FreeSpinsIntro/Tens"));
			Run("wait 5");
			Assert.True(Find("FreeSpinsIntro/Continue").activeSelf);
			Assert.False(Find("FreeSpins").activeSelf);
			Assert.Equal(1, Spins);

			// Continue: the free-spin game fades in with the base bet, then the base game goes
			Run("click FreeSpinsIntro/Continue");
			Assert.True(Find("FreeSpins").activeSelf);
			Assert.True(Find("Slot").activeSelf);
			Assert.True(Find("FreeSpins").GetComponent<CanvasGroup>().alpha < 1f);
			Assert.False(Find("FreeSpins/Fanfares/StuckWilds").activeSelf);
			Assert.Equal((5, 50), (m_FreeSpins.GetComponent<SlotBehavior>().Lines, m_FreeSpins.GetComponent<SlotBehavior>().LineBet));
			// After the 0.6 second fade the base game is hidden and the free-spin game fully
			// shown.
			Run("wait 0.6");
			Assert.False(Find("Slot").activeSelf);
			Assert.Equal(1f, Find("FreeSpins").GetComponent<CanvasGroup>().alpha);
			Assert.Equal(0f, Find("Slot").GetComponent<CanvasGroup>().alpha);
			Assert.Equal(20f, Find("FreeSpinsIntro").transform.localPosition.y);
			Assert.Equal(new Vector3(-7, -2, 0), Find("Mascot").transform.localPosition);
			Assert.True(Find("FreeSpins").GetComponent<AudioSource>().isPlaying);
			// the first free spin has started (a random retrigger may already have added to it)
			Assert.NotEqual("5", Text("FreeSpins/Remaining"));

			// the bonus: the game leaves for the bowling, which the strikes are kept for
			Run("click DebugButtons/Strikes");
			// The debug strikes set the meter to 8, one short of the bonus at nine. It still reads
			// 8 once the bowling opens, so these strikes are not spent.
			Assert.Equal(8, Meter.Value);
			Run("click DebugButtons/Bonus");
			Assert.Equal("Celebrate", Triggers("Mascot").Last());
			// The bowling loads between 0.9 and 1.1 seconds after the celebration, not before.
			Run("wait 0.9");
			Assert.Equal(StandaloneBonusgameController.BG_TYPE.NULL, StandaloneLevelController.Instance.StandaloneBonusgameController.CheckForBonusType());
			Run("wait 0.2");
			Assert.Equal(StandaloneBonusgameController.BG_TYPE.BOWLERGAME, StandaloneLevelController.Instance.StandaloneBonusgameController.CheckForBonusType());
			Assert.Equal(8, Meter.Value);
		}

		[Fact]
		public void FourScattersWinFreeSpinsThatPlayOutWithARetriggerAndPayTheStuckWildsOnce()
		{
			Play();
			// four scatters (20 x 50) and no line
			m_Slot.Slot.SetNextSpinResult(new[] { 5, 4, 5, 4, 0 });
			Run("click Slot/SpinButton");
			Run("wait 7");
			// The total bet of 250 is debited, and four scatters pay 20 x the line bet of 50 =
			// 1000, giving 5750.
			Assert.Equal(5000 - 250 + 1000, Balance);
			Assert.Contains("Cheer", Triggers("Mascot"));
			Assert.Contains("Firebase event Gameplay_FreeSpinsTriggered {label=free spins earned as an integer, value=5}", Log);
			Until(() => Find("FreeSpinsIntro/Continue").activeSelf);
			// A single-digit count leaves the tens digit empty.
			Assert.Equal(("", "5"), (Text("FreeSpinsIntro/Tens/Face"), Text("FreeSpinsIntro/Ones/Shadow")));
			Run("click FreeSpinsIntro/Continue");

			// three scatters (5 x 50) add three spins; the wilds at the top of reel 1 and the bottom of reel 3 stick
			FreeSpins(new[] { 5, 0, 5, 6, 5 });
			// Five spins less the one now running leave 4. The retrigger's three arrive only when
			// the reels stop, giving 7.
			Assert.Equal(4, m_FreeSpins.Remaining);
			// the spin button's call while the reels spin is refused and spends nothing
			m_FreeSpins.Spin();
			Assert.Equal(4, m_FreeSpins.Remaining);
			Run("wait 2");
			Assert.Equal(7, m_FreeSpins.Remaining);
			// The retrigger spin's three scatters pay 5 x 50 = 250 on top of 5750.
			Assert.Equal(5750 + 250, Balance);
			// Stop 1 shows fish, penguin, seal on every reel, so these seven spins win nothing and
			// stick no wilds.
			FreeSpins(Enumerable.Repeat(new[] { 1, 1, 1, 1, 1 }, 7).ToArray());
			Until(() => Find("FreeSpins/Fanfares/StuckWilds").activeSelf);
			// One base spin and 5 + 3 free spins.
			Assert.Equal(9, Spins);
			Assert.Equal("0 FREE SPINS LEFT", Text("FreeSpins/Status"));

			// each stuck wild showed the total bet it pays; the fanfare shows them all and waits for Continue
			Assert.Equal(new[] { "WildPays", "WildPays" }, Sounds("Transitions/FreeSpinsEnd"));
			// The wild at the top of reel 1 shows the total bet of 250.
			Assert.Equal("250", m_FreeSpins.GetComponent<SlotBehavior>().SymbolForPosition(1, 0).GetComponentInChildren<TextMeshPro>().text);
			Assert.Equal(("500", "2", "250"), (Text("FreeSpins/Fanfares/StuckWilds/Amount/Face"), Text("FreeSpins/Fanfares/StuckWilds/Count/Face"), Text("FreeSpins/Fanfares/StuckWilds/PerWild")));
			Assert.Contains("Firebase event Gameplay_FreeSpinsComplete {payout=500, total-stuck=2}", Log);
			// The stuck wilds pay 2 x 250 = 500 only on Continue, and only once: the balance holds
			// still before the click and after it.
			var balance = Balance;
			Run("wait 3");
			Assert.Equal(balance, Balance);
			Run("click FreeSpins/Fanfares/StuckWilds/Continue");
			Assert.Equal(balance + 500, Balance);
			Run("wait 2");
			Assert.Equal(balance + 500, Balance);
			Assert.True(Find("Slot").activeSelf);
			Assert.False(Find("FreeSpins").activeSelf);
			Assert.Equal(0, Sticky.StuckCount);
			Assert.True(Find("Slot/SpinButton").GetComponent<CallaZa.AutoSpinButton>().interactable);
			Assert.True(Find("HUD/BetPanel").GetComponent<CanvasGroup>().interactable);
			Assert.Equal(new Vector3(-6, 0, 0), Find("Mascot").transform.localPosition);
		}

		[Fact]
		public void LandedWildsStickForTheFreeSpinsStopFullReelsCountOnTheLinesAndAFullWindowPaysTheBlackout()
		{
			Play(betDowns: 1);
			ForceFreeSpins();
			var free = m_FreeSpins.GetComponent<SlotBehavior>();
			// Each stop of a free-spin reel plays ReelStop once, so this counts the spins a reel
			// has turned in.
			int Landed(int reel) => Sounds("FreeSpins/Reels/Reel" + reel).Count(s => s == "ReelStop");
			// Stop 0 shows wild, fish, penguin on every reel, so the whole top row is wild.
			FreeSpins(new[] { 0, 0, 0, 0, 0 });
			Run("wait 2");
			// the top row's wilds stick in front of their reels, each worth the total bet of 100
			Assert.Equal(5, Sticky.StuckCount);
			Assert.Equal(Find("FreeSpins/Reels/Reel2/Strip/CameraRig/ReelCamera").transform, free.SymbolForPosition(2, 0).transform.parent);
			Assert.Equal(true, free.SymbolForPosition(2, 0).GetComponent<Animator>().Values.First(v => v.Key == "SymbolStuck").Value);
			Assert.Equal(5, Sounds("FreeSpins").Count(s => s == "WildStuck"));
			Assert.Equal("100", Text("FreeSpins/WildValue/Face"));

			// the middle row's wilds stick too; the top row pays as wilds though the reels show fish there
			var balance = Balance;
			// Stop 7 shows fish, wild, fish, so the middle row is wild.
			FreeSpins(new[] { 7, 7, 7, 7, 7 });
			Run("wait 2");
			Assert.Equal(10, Sticky.StuckCount);
			Assert.Equal(balance + 6600, Balance);
			// Stop 6 shows penguin, fish, wild, filling the bottom row, so every cell now holds a
			// stuck wild.
			FreeSpins(new[] { 6, 6, 6, 6, 6 });
			Run("wait 2");
			Assert.Equal(new[] { 3, 3, 3, 3, 3 }, Enumerable.Range(0, 5).Select(Landed));
			// every reel is full: the last spin turns none
			FreeSpins(new[] { 1, 1, 1, 1, 1 });
			Until(() => Find("FreeSpins/Fanfares/Blackout").activeSelf);
			Assert.Equal(new[] { 3, 3, 3, 3, 3 }, Enumerable.Range(0, 5).Select(Landed));
			Assert.False(Find("FreeSpins/Fanfares/StuckWilds").activeSelf);
			// The blackout's 4,000 is its base 1,500 plus bonus 2,500 over 15 cells. It shows in
			// place of the stuck-wilds fanfare.
			Assert.Equal(("4,000", "1,500", "2,500", "15"), (Text("FreeSpins/Fanfares/Blackout/Amount/Face"), Text("FreeSpins/Fanfares/Blackout/Base/Face"), Text("FreeSpins/Fanfares/Blackout/Bonus/Face"), Text("FreeSpins/Fanfares/Blackout/Count/Shadow")));
			balance = Balance;
			Run("click FreeSpins/Fanfares/Blackout/Continue");
			Assert.Equal(balance + 4000, Balance);
		}

		// The bear's throws, rolled in turn: how many wilds, then for each its reel and its row.
		class Rolls : System.Random
		{
			readonly Queue<int> m_Rolls;
			public Rolls(params int[] rolls) => m_Rolls = new Queue<int>(rolls);
			/// <summary>
			/// Returns the queued rolls in order, whatever the bound. On an empty queue Dequeue
			/// throws, so a roll the test did not plan fails it.
			/// </summary>
			public override int Next(int maxValue) => m_Rolls.Dequeue();
		}

		/// <summary>
		/// Thrown wilds are found by name among the root objects of the Transitions scene.
		/// </summary>
		static GameObject[] Thrown => Example.Host.Find("Transitions").scene.GetRootGameObjects().Where(o => o.name == "Wild(Clone)").ToArray();

		[Fact]
		public void ALandedBearThrowsAWildThatFliesToItsCellAndCountsOnTheLinesForThatSpin()
		{
			Play();
			ForceFreeSpins();
			var free = m_FreeSpins.GetComponent<SlotBehavior>();
			// Count roll 3 gives one wild, reel roll 10 gives reel 2, and row roll 1 gives the
			// middle cell, where the seal stands.
			Set(free.GetComponent<RandomSymbolsBehavior>(), "Rng", new Rolls(3, 10, 1));
			// a bear at the bottom of reel 2, penguins along the middle but for its seal
			FreeSpins(new[] { 1, 1, 2, 1, 1 });
			var balance = Balance;
			Run("wait 2");
			Assert.Contains("Throw", free.SymbolForPosition(2, 2).GetComponent<Animator>().Triggered);
			Assert.Contains("Firebase event Gameplay_WildsTriggered", Log);
			var wild = Assert.Single(Thrown);
			Assert.Same(wild, free.SymbolForPosition(2, 1));
			Assert.Equal(Find("FreeSpins/SymbolPositions/Reel2Row2").transform.position.x, wild.transform.position.x);
			Assert.Contains("StartFlying", wild.GetComponent<Animator>().Triggered);
			Assert.Equal(LayerMask.NameToLayer("UI"), wild.transform.GetChild(0).gameObject.layer);

			// the flight follows the animator's curves; the payout waits for its end
			wild.GetComponent<Animator>().SetFloat("XProgress", 1);
			wild.GetComponent<Animator>().SetFloat("YProgress", 1);
			Run("wait 1");
			Assert.Equal(new Vector3(0, 0, -2), wild.transform.position);
			Assert.Equal(balance, Balance);
			// Reaching the cell parents the wild to reel 2's camera and moves it from the UI layer
			// back to layer 0.
			Run("call Wild(Clone) ScalingAnimatedFlyingSymbol.DestinationReached");
			Assert.Equal(Find("FreeSpins/Reels/Reel2/Strip/CameraRig/ReelCamera").transform, wild.transform.parent);
			Assert.Equal(-1, wild.transform.localPosition.z);
			Assert.Equal(0, wild.transform.GetChild(0).gameObject.layer);
			// five penguins along the middle line, both ways, where the seal broke it: 2 x 30 x 50
			Run("wait 0.5");
			Assert.Equal(balance + 3000, Balance);
			// A thrown wild counts for its own spin only and never sticks.
			Assert.Equal(0, Sticky.StuckCount);

			// gone at the next spin
			FreeSpins(new[] { 1, 1, 1, 1, 1 });
			// Uses == because a destroyed Unity object compares equal to null while the reference
			// remains.
			Assert.True(wild == null);
			Assert.NotSame(wild, free.SymbolForPosition(2, 1));
		}

		// Weights: one wild 3, two 2, three 1; reels 0 to 4: 1, 2, 5, 4, 3. A roll falls in the weights in ascending order.
		[Theory]
		[InlineData(3, 10, 1, 2)]   // the last count and the last reel (reel 2, weight 5)
		[InlineData(1, 10, 2, 2)]
		[InlineData(0, 3, 3, 4)]
		public void TheBearThrowsAWeightedNumberOfWildsOntoAWeightedReel(int countRoll, int reelRoll, int count, int reel)
		{
			Play();
			ForceFreeSpins();
			var free = m_FreeSpins.GetComponent<SlotBehavior>();
			// Sorted ascending, the count weights are three 1, two 2, one 3, so roll 0 gives three
			// wilds, 1 to 2 give two, and 3 to 5 give one. The reels run 0 (1), 1 (2), 4 (3), 3
			// (4), 2 (5), so roll 3 lands on reel 4 and roll 10 on reel 2. Each wild then takes
			// the reel roll and rows 0, 1, 2 in turn.
			Set(free.GetComponent<RandomSymbolsBehavior>(), "Rng", new Rolls(countRoll, reelRoll, 0, reelRoll, 1, reelRoll, 2));
			FreeSpins(new[] { 1, 1, 2, 1, 1 });
			Run("wait 2");
			Assert.Equal(count, Thrown.Length);
			Assert.All(Enumerable.Range(0, count), row => Assert.Contains(free.SymbolForPosition(reel, row), Thrown));
		}

		// Stop 1 on the free-spin reels shows fish, penguin, seal; stop 7 a wild in the middle.
		[Theory]
		[InlineData("PersistForever", 2, new[] { 1, 1, 1, 0, 1 }, true)]
		[InlineData("PersistOnMatch", 2, new[] { 0, 1, 1, 1, 1 }, true)]     // on the middle line, paying from the right
		[InlineData("PersistOnMatch", 2, new[] { 1, 1, 1, 0, 1 }, false)]    // on no winning line
		[InlineData("PersistOnMatch", 1, new[] { 0, 1, 1, 1, 1 }, false)]    // matched as often as it may persist
		public void AStuckWildPersistsByItsRule(string persist, int maxPersists, int[] nextStops, bool kept)
		{
			Play();
			// The rule is set before the free spins begin, so it holds when the wild lands.
			Set(Sticky, "PersistBehavior", Enum.Parse<StickySymbol.StickyType>(persist));
			Set(Sticky, "MaxPersists", maxPersists);
			ForceFreeSpins();
			// Stop 7 sticks a wild in the middle of reel 4, and it already joins the four penguins
			// on this first spin. With MaxPersists 1 that match is the only one it may have.
			FreeSpins(new[] { 1, 1, 1, 1, 7 }, nextStops);
			Run("wait 2.5");
			// Reel 4, row 1.
			Assert.Equal(kept, Sticky.StuckSymbolsInPosition[4][1] != null);
		}

		[Fact]
		public void StrikesFlyToTheMeterWhichGlowsAndFillsAndOpensTheBonusAtNine()
		{
			Play(betDowns: 4);
			// bear, bear, wild along the middle line: two strikes, each a bear flying from its cell
			m_Slot.Slot.SetNextSpinResult(new[] { 7, 7, 2, 0, 4 });
			Run("click Slot/SpinButton");
			Until(() => Meter.Value == 2);
			Assert.NotEmpty(Find("Slot").GetComponentsInChildren<FlyingSymbolController>());
			Run("wait 1");
			Assert.Empty(Find("Slot").GetComponentsInChildren<FlyingSymbolController>());
			Assert.Equal(2, Triggers("StrikeMeter").Count(t => t == "Pulse"));
			// The mask starts at -3 and rises 3 over 9 strikes, so 2 strikes put it at -3 + 2/3 =
			// -3 x 7/9.
			Assert.Equal(-3f * 7 / 9, Find("StrikeMeter/Mask").transform.localPosition.y, 3);
			Assert.Contains("MeterFill", Sounds("StrikeMeter"));

			// Debug strikes set 8, and the meter glows one short of the bonus.
			Run("click DebugButtons/Strikes");
			Assert.Contains("Glow", Triggers("StrikeMeter"));
			// three scatters: the ninth strike
			m_Slot.Slot.SetNextSpinResult(new[] { 4, 5, 3, 0, 0 });
			Run("click Slot/SpinButton");
			Until(() => Log.Contains("Firebase event Gameplay_BonusGameTriggered"));
			Assert.Equal(9, Meter.Value);
			Assert.Contains("Full", Triggers("StrikeMeter"));
			Assert.Equal(new[] { "Cheer", "Celebrate" }, Triggers("Mascot").TakeLast(2));
			Run("wait 1.1");
			Assert.Equal(StandaloneBonusgameController.BG_TYPE.BOWLERGAME, StandaloneLevelController.Instance.StandaloneBonusgameController.CheckForBonusType());
			Assert.Equal(9, Meter.Value);
		}

		// At the lowest bet: the middle line only.
		[Theory]
		[InlineData(new[] { 7, 7, 2, 0, 4 }, 2, 2)]    // bear, bear, wild from the left
		[InlineData(new[] { 1, 1, 7, 7, 7 }, 3, 3)]    // seal, seal, bear, bear, bear: from the right
		[InlineData(new[] { 4, 5, 3, 0, 0 }, 1, 0)]    // three scatters
		public void StrikesCountTheBearsOnWinningLinesEitherWayAndTheScatters(int[] stops, int strikes, int flyingBears)
		{
			Play(betDowns: 4);
			m_Slot.Slot.SetNextSpinResult(stops);
			Run("click Slot/SpinButton");
			Run("wait 7");
			Assert.Equal(strikes, Meter.Value);
			Assert.Equal(flyingBears, Triggers("StrikeMeter").Count(t => t == "Pulse"));
		}

		// Gauge bands: from 0 white and 1 wide, from 3 1.25 wide, from 6 red and 1.5 wide. The mask rises 3 over 9 strikes.
		[Theory]
		[InlineData(0, 6, -1f, 1.5f, true)]
		[InlineData(9, 0, -3f, 1f, false)]
		[InlineData(9, 4, -5f / 3, 1.25f, false)]
		[InlineData(9, 7, -2f / 3, 1.5f, true)]
		public void TheGaugeFollowsTheStrikesUpAndDown(int from, int to, float maskY, float width, bool red)
		{
			Play();
			// The mask sits at -3 + 3 x strikes / 9: 6 gives -1, 4 gives -5/3, 7 gives -2/3.
			// Starting from a set value lets the gauge be checked moving down as well as up.
			Run("call StrikeMeter SetMeterValue.MeterValue " + from);
			Run("wait 2");
			Run("call StrikeMeter SetMeterValue.MeterValue " + to);
			Run("wait 2");
			Assert.Equal(maskY, Find("StrikeMeter/Mask").transform.localPosition.y, 3);
			Assert.Equal(width, ((RectTransform)Find("StrikeMeter/Gauge").transform).sizeDelta.x);
			Assert.Equal(red ? Color.red : Color.white, Find("StrikeMeter/Gauge").GetComponent<SpriteRenderer>().color);
			Assert.Equal(red ? 40f : 5f, Find("StrikeMeter/Sparks").GetComponent<ParticleSystem>().emission.rate.constantMax);
			Assert.Equal("Fill", Find("StrikeMeter/Mask/Fill/Shine").transform.parent.name);
		}

		[Fact]
		public void ABearThrowsNoWildWhenItsReelsHoldNoFreeCell()
		{
			Play();
			ForceFreeSpins();
			var free = m_FreeSpins.GetComponent<SlotBehavior>();
			// wilds thrown onto the middle reel only; a rolled count of one, and no roll left for a cell
			Set(free.GetComponent<RandomSymbolsBehavior>(), "ReelWeights", new[] { new { ReelIndex = 2, Weight = 15 } });
			Set(free.GetComponent<RandomSymbolsBehavior>(), "Rng", new Rolls(0));
			// a wild sticks at the bottom of the middle reel, then bear, scatter and that wild fill it
			FreeSpins(new[] { 1, 1, 6, 1, 1 }, new[] { 1, 1, 4, 1, 1 });
			Run("wait 2");
			Assert.Contains("Throw", free.SymbolForPosition(2, 0).GetComponent<Animator>().Triggered);
			Assert.Contains("Firebase event Gameplay_WildsTriggered", Log);
			Assert.Empty(Thrown);
		}
	}
}

/*
 * Exercises the SevensSlot game end to end. Play seeds the chip and XP prefs before the scene
 * starts, and Reels pins every reel to one symbol so each spin's result is fixed. The tests then
 * tap, hold or call into the HUD and read back chips, XP, log lines, started sounds and object
 * state. Waits follow the spin timing in the class comment, so a tapped spin has landed within the
 * 2.1 s waits. The last test builds its own scene to drive a queued message bus directly.
 */
using System.IO;
using System.Linq;
using MessageSystem;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The older slot "SevensSlot", started on its own. Its symbols: 0 Cherry, 1 Bar, 2 DoubleBar, 3 TripleBar,
	// 4 Seven, 5 Scatter, 6 Bonus; a spin lands 1 s after the tap, then a reel every 0.25 s.
	public class SevensSlotTests : GameTest
	{
		/// <summary>
		/// Symbol strings for Reels, one number per reel; Sevens puts a Seven on all five reels, so
		/// every active line shows five of them.
		/// </summary>
		const string NoWin = "0 1 2 3 1", Sevens = "4 4 4 4 4";

		/// <summary>
		/// The chip and XP strings are written before the scene starts, so the game starts with
		/// them; the short wait lets the scene settle before any click.
		/// </summary>
		void Play(long chips = 25000, int xp = 0)
		{
			PlayerPrefs.SetString("chips", chips.ToString());
			PlayerPrefs.SetString("xp", xp.ToString());
			Engine.Start("SevensSlot");
			Run("wait 0.1");
		}

		// Each reel carries a single symbol, so the spin's outcome is known.
		static void Reels(string symbols) => Slot.Instance.reelStrips = symbols.Split(' ').Select(s => new[] { int.Parse(s) }).ToList();
		/// <summary>
		/// Chips are read back through PersistentDataManager rather than from the prefs written in
		/// Play.
		/// </summary>
		static long Chips => PersistentDataManager.GetChips();
		static string Text(string path) => Find(path).GetComponent<tk2dTextMesh>().text;
		/// <summary>
		/// Every clip name that any SFXPlayer child source has started, so a test can check that a
		/// sound played even after it has stopped.
		/// </summary>
		static string[] Sounds => Find("SFXPlayer").GetComponentsInChildren<AudioSource>().SelectMany(a => a.Started).ToArray();

		[Fact]
		public void ATapSpinsForTheBetAndAWinCountsUpInTheWinBoxWithTheChipFlyAndTheJackpot()
		{
			Play();
			Assert.Equal("HUD", Find("HUD/Paytable/Frame/Symbol4/Seven(Clone)").GetComponent<MeshRenderer>().sortingLayerName);
			// The default bet shows 9; one bet step up and one line down show 16, and the reverse
			// steps restore 9 before the spin.
			Assert.Equal("9", Text("HUD/Bet"));
			Run("click HUD/BetUp");
			Run("click HUD/LinesDown");
			Assert.Equal("16", Text("HUD/Bet"));
			Run("click HUD/BetDown");
			Run("click HUD/LinesUp");
			Reels(Sevens);
			Run("click HUD/SpinButton");
			// The bet is charged at the tap, before the reels land, and the spin adds 5 XP.
			Assert.Equal(25000 - 9, Chips);
			Assert.Equal(5, PersistentDataManager.GetEXP());
			Run("wait 2.1");
			// nine lines of five sevens: 250 a line, 250 times the bet, the third jackpot level
			Assert.True(Find("HUD/WinBox").activeSelf);
			Assert.Equal(3f, Find("HUD/WinBox").transform.position.y);
			Assert.True(Find("Jackpot").activeSelf);
			Assert.Contains(Object.FindObjectsOfType<Animator>(), a => a.name == "Chip(Clone)");
			Assert.Contains("Social: progress 100 on ACH_FIRST refused, no player is signed in", Log);
			Run("wait 1.1");
			// After the count-up the win box reads 2,250, which is 250 for each of the nine lines.
			Assert.Equal("2,250", Text("HUD/WinBox/WinText"));

			Reels(NoWin);
			Run("click HUD/MaxBet");
			Run("click HUD/SpinButton");
			// The next tap closes the win box and hides the jackpot at once.
			Assert.Contains("close", Find("HUD/WinBox").GetComponent<Animator>().Triggered);
			Assert.False(Find("Jackpot").activeSelf);
			Run("wait 2.1");
			Assert.Contains(Log, l => l.Contains("ACH_MAXBET"));
			// Draining every chip leaves nothing to cover the bet, so the bet text turns red.
			PersistentDataManager.ModifyChipCount(-Chips);
			Run("wait 0.1");
			Assert.Equal(Color.red, Find("HUD/Bet").GetComponent<tk2dTextMesh>().color);
		}

		[Fact]
		public void HoldingSpinAutoSpinsUntilAPressAndTheMenuSpinsItsCount()
		{
			Play();
			Reels(NoWin);
			// Holding the spin button for 1 s turns on auto-spin and switches the button's sprite.
			Run("hold HUD/SpinButton 1");
			Assert.True(AutospinMenu.AutoSpinning);
			Assert.Equal("spin_auto", Find("HUD/SpinButton").GetComponent<tk2dSprite>().CurrentSprite.name);
			Run("wait 5");
			Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
			// Within 5 s auto-spin has played three spins of 9 chips each.
			Assert.Equal(25000 - 3 * 9, Chips);
			// the press stops auto-spin, the tap slams the spin under way
			Run("hold HUD/SpinButton 0.1");
			Assert.False(AutospinMenu.AutoSpinning);
			Assert.Equal(SlotState.ready, Slot.Instance.state);
			Run("wait 3");
			// The slammed spin charges nothing more, and once auto-spin ends the screen may sleep
			// again under the system setting.
			Assert.Equal(25000 - 3 * 9, Chips);
			Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);

			Assert.Equal("10", Find("HUD/AutospinMenu/Spin10/Count").GetComponent<TextMesh>().text);
			// The Spin10 entry plays ten spins, bringing the total to thirteen, and turns
			// auto-spin off when they are done.
			Run("click HUD/AutospinMenu/Spin10");
			Run("wait 40");
			Assert.Equal(25000 - 13 * 9, Chips);
			Assert.False(AutospinMenu.AutoSpinning);
		}

		/// <summary>
		/// In both cases auto-spin stops without the insufficient-credits dialog; 30 chips cover
		/// three 9-chip spins and leave 3.
		/// </summary>
		[Theory]
		[InlineData(30, 0, 3)]      // the credits run out after three spins
		[InlineData(25000, 195, 1)] // the first spin's XP reaches the next level
		public void AutoSpinStopsWhenTheCreditsRunOutOrOnALevelUp(long chips, int xp, int spins)
		{
			Play(chips, xp);
			Reels(NoWin);
			Run("hold HUD/SpinButton 1");
			Run("wait 20");
			Assert.False(AutospinMenu.AutoSpinning);
			Assert.Equal(chips - spins * 9, Chips);
			Assert.False(Find("InsufficientCreditsDialog").activeSelf);
		}

		[Fact]
		public void AutoSpinSkipsTheWinDisplayAndEndsWithTheScene()
		{
			Play();
			Reels(Sevens);
			Run("click HUD/SpinButton");
			Run("wait 3");
			// Three seconds after the tap the sevens win is still on display.
			Assert.Equal(SlotState.playingwins, Slot.Instance.state);
			Run("click HUD/AutospinMenu/Spin10");
			// Starting auto-spin drops the current win display at once, and the next spin is under
			// way within 0.05 s.
			Assert.Null(Slot.Instance.refs.wins.current);
			Run("wait 0.05");
			Assert.Equal(SlotState.spinning, Slot.Instance.state);
			// Loading the lobby turns auto-spin off.
			Run("load lobby_scene");
			Assert.False(AutospinMenu.AutoSpinning);
		}

		[Fact]
		public void SoundsFollowTheBetTheSpinTheReelsTheScattersAndTheXp()
		{
			// 195 XP plus the spin's XP crosses into the next level, so LevelUp must play.
			Play(xp: 195);
			Run("click HUD/LinesDown");
			Run("click HUD/BetUp");
			// Scatters on the first two reels bring up anticipation on reel 2 once it is reached.
			Reels("5 5 0 1 2");
			Run("click HUD/SpinButton");
			Run("wait 1.1");
			Assert.True(Find("HUD/Anticipation/Reel2").activeSelf);
			// each reel after the scatters turns a second longer
			Run("wait 1.3");
			Assert.False(Find("HUD/Anticipation/Reel2").activeSelf);
			Assert.True(Find("HUD/Anticipation/Reel3").activeSelf);
			Run("wait 3.8");
			foreach (var sound in new[] { "ChangeLines", "ChangeBet", "SpinReels", "XpEarned", "LevelUp", "ScatterAnticipation", "ReelStop1", "ReelStop5" })
				Assert.Contains(sound, Sounds);
			// By the end the anticipation loop is no longer playing on any source.
			Assert.DoesNotContain(Find("SFXPlayer").GetComponentsInChildren<AudioSource>(), a => a.isPlaying && a.clip.name == "ScatterAnticipation");
		}

		[Fact]
		public void ThreeBonusSymbolsOpenThePickBonusWhoseFreeSpinsPlayOut()
		{
			Play();
			int betsComplete = 0;
			// Counts BetCompleteEvent messages, so the end of the test can check that the spin,
			// its bonus and its free spins complete a single bet.
			GameEventBus.RegisterEventListener(typeof(BetCompleteEvent), m => betsComplete++, 0);
			Reels("6 6 6 0 1");
			Run("hold HUD/SpinButton 1");
			Run("wait 2");
			Assert.True(Find("BonusListener/Celebration").activeSelf);
			Assert.False(AutospinMenu.AutoSpinning);
			Assert.Contains("BonusStart", Sounds);
			// 5 XP from the spin plus 25 for the bonus.
			Assert.Equal(5 + 25, PersistentDataManager.GetEXP());
			Run("wait 1");
			const string dialog = "BonusListener/PickBonusDialog(Clone)/Frame/";
			Assert.Equal(9, Find(dialog + "Buttons").transform.childCount);
			Assert.Equal("Pick 3 and win!", Text(dialog + "Total"));
			Assert.False(Find(dialog + "Collect").activeSelf);

			Reels(NoWin);
			uint total = 0;
			// Four clicks on a pick-three dialog: only the first three buttons animate, and the
			// fourth stays idle.
			for (int i = 0; i < 4; i++) Run($"click {dialog}Buttons/PickButton(Clone)[{i}]");
			for (int i = 0; i < 3; i++)
			{
				var button = Find($"{dialog}Buttons/PickButton(Clone)[{i}]");
				Assert.True(button.GetComponent<Animator>().enabled);
				total += button.GetComponent<BonusPickButton>().Spins;
				// Each pick's Spins is summed before its animation-complete call, and the total
				// text shows the sum once all three are done.
				Run($"call {dialog}Buttons/PickButton(Clone)[{i}] BonusPickButton.OnAnimationComplete");
			}
			Assert.False(Find(dialog + "Buttons/PickButton(Clone)[3]").GetComponent<Animator>().enabled);
			Assert.Equal($"Total FREE Spins: {total}", Text(dialog + "Total"));
			Run($"click {dialog}Collect");
			Run("wait 1.1");
			Assert.DoesNotContain(Find("BonusListener").transform.Cast<Transform>(), t => t.name == "PickBonusDialog(Clone)");
			Assert.True(Find("FreeSpinner/FreeSpinOverlay").activeSelf);
			// Two seconds per free spin, plus 2, lets them all play out; they charge nothing, so
			// only the first bet is gone.
			Run($"wait {total * 2 + 2}");
			Assert.False(Find("FreeSpinner/FreeSpinOverlay").activeSelf);
			Assert.Equal(25000 - 9, Chips);
			Assert.Contains("BonusEnd", Sounds);
			Assert.Equal(2, Log.Count(l => l == "Adding 25 EXP"));
			Assert.Equal(1, betsComplete);
		}

		[Theory]
		[InlineData("24", 1000)]
		[InlineData("0", 2000)]
		public void ANoWinSpinBelowTheBetOpensTheStoreAndEachRebuyAwardsLessUntilTheHoursPass(string resetHours, int second)
		{
			// The rebuy config pays 2000, then 1000, then 500, with the given reset hours; the
			// other StreamingAssets files are copied beside it unless already there.
			var dir = Configs(("sc-rebuys", "{\"rebuyamounts\": [\"2000\", \"1000\", \"500\"], \"rebuyresethours\": \"" + resetHours + "\", \"bustoutthreshold\": \"500\"}"));
			foreach (var file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets")))
				if (!File.Exists(Path.Combine(dir, Path.GetFileName(file)))) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
			// 12 chips cover one spin of 9, and the losing spin leaves 3, too few for the bet,
			// which opens the store.
			Play(12);
			Reels(NoWin);
			Run("click HUD/SpinButton");
			Run("wait 2.1");
			Assert.True(Find("PersistentObjects(Clone)/IAPDialog").activeSelf);

			// With 24 reset hours the second rebuy drops to 1000; with 0 it stays at 2000.
			foreach (var award in new[] { 2000, second })
			{
				long before = Chips;
				Run("click RebuyManager/FreeChipsButton");
				Run("wait 1.1");
				Assert.Equal($"Awarded {award:N0} chips!", Text("AwardDialog/Frame/Message"));
				Run("click AwardDialog/Frame/Collect");
				Run("wait 0.6");
				Assert.False(Find("AwardDialog").activeSelf);
				Assert.Equal(before + award, Chips);
			}
			// After a restart, 24 hours keeps counting and pays the third amount, 500, while 0
			// hours pays 2000 again.
			Restart("SevensSlot");
			Run("click RebuyManager/FreeChipsButton");
			Run("wait 1.1");
			Assert.Equal($"Awarded {(second == 1000 ? 500 : 2000):N0} chips!", Text("AwardDialog/Frame/Message"));
		}

		[Fact]
		public void FromTheLobbyASpinTheCreditsCannotCoverOpensTheDialogAndTheStoreEachVisit()
		{
			// 5 chips cannot cover the bet, so each tap charges nothing and opens both the dialog
			// and the store.
			PlayerPrefs.SetString("chips", "5");
			Engine.Start("preloading_scene");
			Run("wait 1");
			for (int visit = 0; visit < 2; visit++)
			{
				Run("load SevensSlot");
				Run("click HUD/SpinButton");
				Run("wait 0.6");
				Assert.True(Find("InsufficientCreditsDialog").activeSelf);
				Assert.True(Find("PersistentObjects(Clone)/IAPDialog").activeSelf);
				Assert.Contains(Log, l => l.Contains("Store_Open") && l.Contains("bustout"));
				Assert.Equal(5, Chips);
				Run("click InsufficientCreditsDialog/Frame/OK");
				Run("load lobby_scene");
			}
			Assert.DoesNotContain(Log, l => l.Contains("Exception"));
		}

		/// <summary>
		/// Exposes the base bus's protected registration and queued dispatch to the test.
		/// </summary>
		class QueuedBus : BaseQueuedMessageBus<QueuedBus>
		{
			public void Listen(System.Type type, MessageListener listener, int priority) => RegisterMessageListener(type, listener, priority);
			public void Queue(BaseMessage message, int priority) => DispatchQueuedMessage(message, priority);
		}

		[Fact]
		public void AQueuedMessageOfHigherPriorityWaitsForTheListenersOfTheMessageBeingDispatched()
		{
			QueuedBus bus = null;
			Engine.RegisterScene("Bus", () => bus = new GameObject("QueuedBus").AddComponent<QueuedBus>());
			Engine.Start("Bus");
			var heard = new System.Collections.Generic.List<string>();
			BaseMessage held = null;
			// The priority-2 listener keeps the message without calling its callback, which holds
			// the dispatch there.
			bus.Listen(typeof(LevelUpEvent), m => { heard.Add("first"); held = m; }, 2);
			bus.Listen(typeof(LevelUpEvent), m => { heard.Add("second"); m.Callback(null); }, 1);
			bus.Listen(typeof(BetCompleteEvent), m => { heard.Add("bet"); m.Callback(null); }, 0);
			bus.Queue(new LevelUpEvent(2), 0);
			Run("wait 0.1");
			// Queued at priority 1 while the level-up is still held, so it is dispatched only
			// after that message's listeners are done.
			bus.Queue(new BetCompleteEvent(e => heard.Add("bet done")), 1);
			held.Callback(null);
			Run("wait 0.1");
			// The second level-up listener runs only after the held callback, then the bet
			// listener, then the bet's own callback.
			Assert.Equal(new[] { "first", "second", "bet", "bet done" }, heard);
		}
	}
}

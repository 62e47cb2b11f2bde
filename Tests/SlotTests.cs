using System.Linq;
using CallaZa;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Example.Build;

namespace Tests
{
	// The slot game, played from Init through the main menu. Every reel carries the same strip:
	// 0 Bear, 1 Penguin, 2 Seal, 3 Wild, 4 Fish, 5 Scatter, 6 Penguin, 7 Fish; a stop shows that symbol and the next two.
	public class SlotTests : GameTest
	{
		SlotBehavior m_Slot;

		/// <summary>
		/// The balance goes into the prefs before Init, so the game starts with it.
		/// </summary>
		void Play(int balance = 5000)
		{
			PlayerPrefs.SetInt("playerData.PlayerBalance", balance);
			Engine.Start("Init");
			Run("wait 4");
			Run("click MainMenu/PlayButton");
			Run("wait 4");
			m_Slot = Find("Slot").GetComponent<SlotBehavior>();
		}

		void MinimumBet()
		{
			// Four steps down from 250 reach the lowest bet, 10 on the middle line.
			for (int i = 0; i < 4; i++) Run("click HUD/BetPanel/BetDown");
		}

		void Stops(params int[] stops) => m_Slot.Slot.SetNextSpinResult(stops);
		static long Balance => BalanceStore.Instance.Balance;
		int Spins => Log.Count(l => l.StartsWith("Firebase event Gameplay_Spin"));
		/// <summary>
		/// Each stop of a reel plays ReelStop once, so this counts that reel's stops.
		/// </summary>
		static int Landed(int reel) => Find("Slot/Reels/Reel" + reel).GetComponent<AudioSource>().Started.Count(s => s == "ReelStop");
		static string[] Triggers(string path) => Find(path).GetComponent<Animator>().Triggered.ToArray();
		string Middle(int reel) => m_Slot.SymbolForPosition(reel, 1).name;

		[Fact]
		public void ASpinDebitsTheBetStopsTheReelsInTurnAndPaysTheWinningLine()
		{
			Play();
			// Middles: stop 7 bear, stop 2 wild, stop 0 penguin, stop 4 scatter.
			Stops(7, 7, 2, 0, 4);
			Run("click Slot/SpinButton");
			// The bet of 250 is debited as the spin starts, before any reel stops.
			Assert.Equal(4750, Balance);
			Assert.Contains("Firebase event Gameplay_Spin {label=bet amount as an integer, value=250}", Log);
			// At 0.7 seconds only reel 0 has stopped; the others follow in turn.
			Run("wait 0.7");
			Assert.Equal(new[] { 1, 0, 0, 0, 0 }, Enumerable.Range(0, 5).Select(Landed));
			Run("wait 2.3");
			Assert.Equal(new[] { "Bear(Clone)", "Bear(Clone)", "Wild(Clone)", "Penguin(Clone)", "Scatter(Clone)" }, Enumerable.Range(0, 5).Select(Middle));
			// Bear, Bear, Wild on the middle line: 10 x the line bet of 50
			Assert.Equal(4750 + 500, Balance);
			// The win is also written back to the prefs.
			Assert.Equal(4750 + 500, PlayerPrefs.GetInt("playerData.PlayerBalance"));
			Assert.True(Find("Slot/PayLines/Line0").activeSelf);
			Assert.False(Find("Slot/PayLines/Line3").activeSelf);
			Assert.Contains("OnWinLine", Triggers("Slot/PayLines/Line0"));
		}

		[Fact]
		public void BetButtonsStepThroughTheBetsAndThePaytableShowsPayoutsForTheLineBet()
		{
			Play();
			var text = Find("Slot/TotalBet").GetComponent<TextMeshPro>();
			// The game starts at the maximum bet of 250, so BetMax is off.
			Assert.Equal("250", text.text);
			Assert.False(Find("HUD/BetPanel/BetMax").GetComponent<UnityEngine.UI.Button>().interactable);
			Run("click HUD/BetPanel/BetDown");
			Assert.Equal("100", text.text);
			Assert.Equal((5, 20), (m_Slot.Lines, m_Slot.LineBet));
			Assert.True(Find("Slot/PayLines/Line4").activeSelf);
			// Pay lines shown on a bet change hide again within 3.1 seconds.
			Run("wait 3.1");
			Assert.False(Find("Slot/PayLines/Line4").activeSelf);
			for (int i = 0; i < 3; i++) Run("click HUD/BetPanel/BetDown");
			Assert.Equal("10", text.text);
			Assert.True(Find("Slot/PayLines/Line0").activeSelf);
			Assert.False(Find("Slot/PayLines/Line1").activeSelf);
			Assert.False(Find("HUD/BetPanel/BetDown").GetComponent<UnityEngine.UI.Button>().interactable);
			Assert.True(Find("HUD/BetPanel/BetMax").GetComponent<UnityEngine.UI.Button>().interactable);

			Run("click HUD/Sidebar/PaytableButton");
			Run("wait 1");
			// Bear x3 pays 10 x the line bet: 100 at 10, 500 at 50. Wild x3 pays 20 x, so 1,000 at
			// 50.
			Assert.Equal("100", Find("Paytable/Frame/Page1/Bear/x3").GetComponent<TextMeshPro>().text);
			Assert.Equal("Bear(Clone)", Find("Paytable/Frame/Page1/Bear/Symbol").transform.GetChild(0).name);
			Run("click Paytable/Frame/Close");
			Run("wait 1");
			Assert.False(Find("Paytable").activeSelf);
			Run("click HUD/BetPanel/BetMax");
			Assert.Equal("250", text.text);
			Run("click HUD/Sidebar/PaytableButton");
			Assert.Equal("500", Find("Paytable/Frame/Page1/Bear/x3").GetComponent<TextMeshPro>().text);
			Run("click Paytable/Frame/Next");
			Assert.Equal("1,000", Find("Paytable/Frame/Page2/Wild/x3").GetComponent<TextMeshPro>().text);
		}

		[Fact]
		public void TapSpinsTapAgainSlamsAndHoldingAutoSpinsUntilTheBalanceRunsLow()
		{
			Play(balance: 350);
			Run("click HUD/BetPanel/BetDown");
			var button = Find("Slot/SpinButton").GetComponent<CallaZa.AutoSpinButton>();
			Stops(7, 7, 6, 0, 1);
			Run("click Slot/SpinButton");
			// A second click slams the spin: all reels land within 0.3 seconds, and the button
			// stays off until about 0.9.
			Run("click Slot/SpinButton");
			Run("wait 0.3");
			Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Enumerable.Range(0, 5).Select(Landed));
			Assert.False(button.interactable);
			Run("wait 0.6");
			Assert.True(button.interactable);

			// no win on these stops: 100 a spin, until the balance is below the bet
			var totalBet = Find("Slot/TotalBet").GetComponent<TextMeshPro>();
			Stops(7, 7, 6, 0, 1);
			// At 100 a spin the balance goes 250, 150, 50. The third spin leaves less than the
			// bet, so auto-spin stops after it.
			Run("hold Slot/SpinButton 1.1");
			Assert.Equal(2, Spins);
			Assert.Equal("AutoSpin", button.image.overrideSprite.name);
			Assert.Equal(Color.white, totalBet.color);
			Stops(7, 7, 6, 0, 1);
			Run("wait 2");
			Assert.Equal(3, Spins);
			Assert.Equal(50, Balance);
			// red from the debit on, before the reels stop
			Assert.Equal(2, Landed(4));
			Assert.Equal(Color.red, totalBet.color);
			Run("wait 4");
			Assert.Equal(3, Spins);
			// A cleared override sprite means auto-spin is off.
			Assert.Null(button.image.overrideSprite);
		}

		[Fact]
		public void AutoSpinGoesOnAfterAWinThatCoversTheNextBetAndStopsWhenALossLeavesLessThanTheBet()
		{
			Play(balance: 110);
			Run("click HUD/BetPanel/BetDown");
			// three penguins along the middle line: 100 won, 110 again
			Stops(0, 5, 0, 7, 1);
			Run("hold Slot/SpinButton 1.1");
			Stops(7, 7, 6, 0, 1);
			// 110 - 100 + 100 = 110 covers the next bet. The loss after it leaves 10, so auto-spin
			// stops after two spins.
			Run("wait 12");
			Assert.Equal(2, Spins);
			Assert.Equal(10, Balance);
		}

		[Fact]
		public void TheLobbyButtonLeavesTheSlotGameForTheMainMenuWithTheBalanceKept()
		{
			Play();
			Stops(7, 7, 6, 0, 1);
			Run("click Slot/SpinButton");
			Run("wait 4");
			Run("click BalanceHud/Lobby");
			Run("wait 4");
			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
			Assert.True(Find("MainMenu").activeSelf);
			// 5000 less one losing spin at 250.
			Assert.Equal("4,750", Find("MainMenu/Balance").GetComponent<TextMeshProUGUI>().text);
			Run("click MainMenu/PlayButton");
			Run("wait 4");
			Assert.Equal("PolarBowler", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void AutoSpinStopsAtALevelUp()
		{
			Play();
			Stops(7, 7, 6, 0, 1);
			Run("hold Slot/SpinButton 1.1");
			Stops(7, 7, 6, 0, 1);
			Run("wait 10");
			// 100 experience a spin at the maximum bet; the second reaches the 200 of level 1
			Assert.Equal(2, Spins);
			Assert.Equal(2, PersistentDataManager.GetLevel());
		}

		[Fact]
		public void AutoSpinStopsWhileThePersistentStoreDialogShows()
		{
			Engine.Start("Init");
			// The persistent objects are built inactive so their fields are set before Unity runs
			// Awake on activation.
			var persistent = Obj("PersistentObjects", null, false);
			var storeObject = Obj("Store", persistent.transform);
			var store = Add<IAPDialog>(storeObject, new { frame = Obj("Frame", storeObject.transform).transform, location = "CENTER" });
			Add<PersistentObjects>(persistent, new { SceneLoadingScreenPrefab = Prefab("LoadingScreen", _ => { }), iapDialog = store });
			persistent.SetActive(true);
			Run("wait 4");
			Run("click MainMenu/PlayButton");
			Run("wait 4");

			Run("hold Slot/SpinButton 1.1");
			// Showing the store once auto-spin has started its first spin halts it, so Spins stays
			// 1.
			store.Show();
			Run("wait 10");
			Assert.Equal(1, Spins);
		}

		[Fact]
		public void ScattersAnticipateTheNextReelsAndABigWinPlaysItsFanfareUntilTheTransitionEndsIt()
		{
			Play();
			MinimumBet();
			Stops(4, 3, 5, 0, 0);
			Run("click Slot/SpinButton");
			// After 1.6 seconds the first two reels have landed with a scatter each, so the third
			// reel anticipates and spins on.
			Run("wait 1.6");
			// two scatters landed: the third reel glows and spins on
			Assert.Equal(new[] { 1, 1, 0, 0, 0 }, Enumerable.Range(0, 5).Select(Landed));
			Assert.True(Find("Slot/Anticipation/Reel2").activeSelf);
			Assert.Contains("Nervous", Triggers("Mascot"));
			Assert.Contains("OnSymbolLanded", m_Slot.SymbolForPosition(1, 2).GetComponent<Animator>().Triggered);
			Run("wait 5");
			Assert.False(Find("Slot/Anticipation/Reel4").activeSelf);
			Assert.Contains(Triggers("Mascot"), t => t == "Look" || t == "Wave");
			Assert.Contains("Calm", Triggers("Mascot"));
			Assert.Contains("Flash", Triggers("Slot/Lights"));
			Assert.Contains("OnScatterWin", m_Slot.SymbolForPosition(2, 0).GetComponent<Animator>().Triggered);

			// three scatters (5) and three penguins paying from the right (5), at a line bet of 10: ten times the bet
			Assert.Equal(5000 - 10 + 100, Balance);
			// 100 is ten times the total bet of 10, so the big-win fanfare plays and the plain win
			// does not.
			Assert.Equal(new[] { "Show" }, Triggers("Slot/Fanfares/BigWin"));
			Assert.Equal("100", Find("Slot/Fanfares/BigWin/Amount/Shadow").GetComponent<TextMeshPro>().text);
			Assert.Contains("Firebase event Gameplay_Win {label=win amount as an integer, value=100}", Log);
			Assert.Empty(Triggers("Slot/Fanfares/Win"));

			Run("call Slot/FeatureTransition StateTransition.Transition");
			// The fanfare hides between 0.9 and 1.1 seconds after the transition starts.
			Run("wait 0.9");
			Assert.DoesNotContain("Hide", Triggers("Slot/Fanfares/BigWin"));
			Run("wait 0.2");
			Assert.Contains("Hide", Triggers("Slot/Fanfares/BigWin"));

			Run("call Mascot KeyedAnimatorTriggers.TriggerAnimatorsForKey Greet");
			Assert.Equal("Wave", Triggers("Mascot").Last());
			Run("call Slot/Fanfares/MegaWin MultiTextMeshProxy.SetText 9,999");
			Assert.Equal("9,999", Find("Slot/Fanfares/MegaWin/Amount/Face").GetComponent<TextMeshPro>().text);
		}

		[Theory]
		[InlineData(0, 100)]
		[InlineData(1, 30)]
		public void EachSpinAwardsExperienceByTheBetOverTheMaximumBet(int betDowns, int experience)
		{
			Play();
			for (int i = 0; i < betDowns; i++) Run("click HUD/BetPanel/BetDown");
			Run("click Slot/SpinButton");
			Assert.Equal(experience, PersistentDataManager.GetEXP());
		}

		// At the one-line bet (10) only the middle line pays, from the left, and from the right too.
		[Theory]
		[InlineData(new[] { 2, 7, 7, 6, 1 }, 100, new[] { 0, 1, 2 })]          // Wild Bear Bear: a wild stands for the symbol
		[InlineData(new[] { 2, 2, 2, 6, 1 }, 50, new[] { 0, 1, 2, 3 })]        // Wild Wild Wild Fish: leading wilds take the next symbol
		[InlineData(new[] { 2, 2, 2, 2, 2 }, 2000, new[] { 0, 1, 2, 3, 4 })]   // five wilds pay as wilds, both ways
		[InlineData(new[] { 6, 1, 0, 0, 0 }, 50, new[] { 2, 3, 4 })]           // Fish Seal Penguin Penguin Penguin: from the right
		[InlineData(new[] { 4, 5, 3, 0, 0 }, 50, new int[0])]                  // three scatters in any rows
		[InlineData(new[] { 7, 7, 4, 7, 7 }, 0, new int[0])]                   // Bear Bear Scatter Bear Bear: a scatter breaks the line
		[InlineData(new[] { 7, 7, 6, 0, 1 }, 0, new int[0])]                   // two of a kind
		[InlineData(new[] { 0, 0, 0, 6, 1 }, 50, new[] { 0, 1, 2 })]           // three penguins pay; three bears on the top line are not bet on
		public void LineAndScatterWinsFollowTheRules(int[] stops, int payout, int[] winningReels)
		{
			Play();
			MinimumBet();
			Stops(stops);
			Run("click Slot/SpinButton");
			Run("wait 6");
			// At the line bet of 10: bear x3 pays 10 x, penguin, fish or scatter x3 pays 5 x, and
			// five wilds pay 200 x.
			Assert.Equal(5000 - 10 + payout, Balance);
			Assert.Equal(winningReels, Enumerable.Range(0, 5).Where(r => m_Slot.SymbolForPosition(r, 1).GetComponent<Animator>().Triggered.Contains("OnWinLine")));
		}

		[Theory]
		[InlineData(120, 100, false)]    // the bet steps down to what the balance allows
		[InlineData(5, 10, true)]        // nothing affordable at the lowest bet: the bust-out
		public void ASpinLowersTheBetToTheBalanceAndBustsOutBelowTheLowestBet(int balance, int bet, bool bustOut)
		{
			Play(balance);
			Run("click Slot/SpinButton");
			// The bet is lowered before the debit: 120 allows 100. A balance of 5 is short of the
			// lowest bet of 10, so nothing is debited, no spin is logged, and ValidateBetAndSpin
			// is logged instead.
			Assert.Equal(bet, m_Slot.TotalBet);
			Assert.Equal(bustOut ? balance : balance - bet, Balance);
			Assert.Equal(bustOut, Log.Contains("ValidateBetAndSpin"));
			Assert.Equal(bustOut ? 0 : 1, Spins);
		}
	}
}

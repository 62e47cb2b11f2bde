/*
 * Tests that drive the lobby and its games through the host's Run commands (click, wait, sleep,
 * drag, set, load, call) after seeding PlayerPrefs and the save blob, and mostly after starting
 * preloading_scene. A LocalServer made per test instance serves bundle downloads and save data,
 * and its Refuse flag keeps the save data from reaching the game. Configs go to this test's own
 * streaming assets folder; ShippedConfigsAnd fills that folder with the shipped configs around one
 * changed file. Most waits advance the game with Run("wait …"), while Until runs real frames
 * against the real clock so server work can finish.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Servers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	// The lobby's tiles and carousel, a game opened through its asset bundles, the store, the first-time tutorial and
	// the rate-us prompt.
	public class LobbyTests : GameTest, IDisposable
	{
		/// <summary>
		/// Path prefix of the tiles on the page that "Pages/Page(Clone)" finds with no index; paths
		/// ending in "[1]" reach another page.
		/// </summary>
		const string Tiles = "Pages/Page(Clone)/";
		/// <summary>
		/// The field initializer runs before the GameTest constructor, so the server is already
		/// running when the engine is reset for this test.
		/// </summary>
		readonly LocalServer m_Server = LocalServer.Start();

		/// <summary>
		/// Re-implementing IDisposable makes this the Dispose that xUnit calls; it quits the engine
		/// and deletes the data folder through the base first, then stops the server.
		/// </summary>
		void IDisposable.Dispose()
		{
			base.Dispose();
			m_Server.Dispose();
		}

		static string ActiveScene => SceneManager.GetActiveScene().name;
		static bool Shown(string path) => Find(path).activeInHierarchy;
		static string Text(string path) => Find(path).GetComponent<tk2dTextMesh>().text;

		// Frames at the real frame rate until the downloads have done their part (at most 10 s).
		static void Until(Func<bool> done)
		{
			// Calls Engine.Frame directly, sleeping 5 ms between frames, so real time passes for
			// the server; the loop stops at the 10 s deadline, and the assert below fails if done
			// is still false then.
			for (var end = DateTime.UtcNow.AddSeconds(10); !done() && DateTime.UtcNow < end; Thread.Sleep(5)) Engine.Frame();
			Assert.True(done());
		}

		static string Shipped(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", name + ".json"));

		// The shipped configs, one of them changed.
		void ShippedConfigsAnd(string name, string json)
		{
			// The changed config is written first and points GAME_STREAMING_ASSETS at the folder;
			// the copy loop skips names that already exist, so the changed file is not overwritten
			// by its shipped copy.
			var dir = Configs((name, json));
			foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "StreamingAssets")))
				if (!File.Exists(Path.Combine(dir, Path.GetFileName(file)))) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
		}

		// Into the lobby past the tutorial, the day's spin taken; the free chips last given at that time.
		void StartInLobby(string freeChipsTime = null)
		{
			// FTUE 9 is the state the tutorial test below ends in, so no tutorial step runs.
			PlayerPrefs.SetInt("FTUE", 9);
			// lastReward is now, so the daily spin is not due; both times are written with
			// DateTime's ToString in the current culture.
			PlayerPrefs.SetString(SaveDataKeys.BlobID, "{\"lastReward\": \"" + DateTime.UtcNow + "\"" + (freeChipsTime == null ? "" : ", \"freeChipsTime\": \"" + freeChipsTime + "\"") + "}");
			Engine.Start("preloading_scene");
			Run("wait 1");
			Assert.Equal("lobby_scene", ActiveScene);
		}

		[Fact]
		public void TheLobbyLaysOutItsTilesOnPagesAndOpensAnUnlockedGame()
		{
			StartInLobby();
			// Only the first page's children whose names end in Tile(Clone) are kept, which leaves
			// out the buttons; the order is the page's layout order.
			Assert.Equal(new[] { "SevensTile(Clone)", "BlackJackTile(Clone)", "FreeChipsTile(Clone)", "DownloadTile(Clone)" },
				Find("Pages/Page(Clone)").transform.Cast<Transform>().Select(t => t.name).Where(n => n.EndsWith("Tile(Clone)")));
			Assert.True(Shown("Pages/Page(Clone)[1]/MoreGamesTile(Clone)"));
			Assert.Equal((true, false), (Shown("Pages/Page(Clone)/RightButton"), Shown("Pages/Page(Clone)/LeftButton")));
			Assert.True(Shown("Pages/Page(Clone)[1]/LeftButton"));
			Assert.Equal((true, true, false), (Shown(Tiles + "SevensTile(Clone)/Featured"), Shown(Tiles + "SevensTile(Clone)/LeftNew"), Shown(Tiles + "SevensTile(Clone)/Locked")));
			Assert.Equal("5", Text(Tiles + "BlackJackTile(Clone)/Locked/Level"));
			Assert.Equal("Min Bet: 50", Find(Tiles + "DownloadTile(Clone)/MinBet").GetComponent<TMPro.TextMeshPro>().text);

			Run("drag Pages -10 1");
			Run("wait 0.3");
			// A drag of 10 units to the left should leave the pages about 10 units to the left,
			// between -11 and -9.
			Assert.InRange(Find("Pages").transform.localPosition.x, -11f, -9f);
			Run("drag Pages 10 1");
			Run("wait 0.3");
			// Dragging back by 10 does not return to the start; the pages settle at exactly -6.
			Assert.Equal(-6f, Find("Pages").transform.localPosition.x);
			Run("click Hamburger/Button");
			Run("wait 0.6");
			Assert.True(Shown("SettingsDialog"));
			Assert.Equal(0f, Find("Hamburger/Button").transform.localPosition.y);

			Run("click " + Tiles + "BlackJackTile(Clone)");
			// A locked tile only logs LOCKED and does not change the scene.
			Assert.Contains("LOCKED", Log);
			Run("click " + Tiles + "SevensTile(Clone)");
			Run("wait 0.1");
			Assert.Equal("SevensSlot", ActiveScene);
		}

		[Fact]
		public void TheFreeChipsAreCollectedOnceDueAndThenCountDown()
		{
			// The free chips were last given five hours ago, past the four-hour gap (14400 s)
			// checked below, so they are due.
			StartInLobby(DateTime.UtcNow.AddHours(-5).ToString());
			string tile = Tiles + "FreeChipsTile(Clone)";
			Assert.Equal(("", true, true), (Text(tile + "/Countdown"), Shown(tile + "/Collect"), Shown(tile + "/Sparkles")));
			Assert.Equal("freechips_ready", Find(tile).GetComponent<tk2dSprite>().CurrentSprite.name);
			Run("click " + tile + "/Collect");
			// Collecting adds 1,000 to the 25,000 starting chips.
			Assert.Equal(25000 + 1000, PersistentDataManager.GetChips());
			Assert.False(Shown(tile + "/Collect"));

			Restart("preloading_scene");
			Run("wait 1");
			// After the restart, the countdown reads just under four hours; the 10 s margin allows
			// for time passing between the collect and the restart.
			Assert.InRange(TimeSpan.Parse(Text(tile + "/Countdown")).TotalSeconds, 4 * 3600 - 10, 4 * 3600);
			Assert.Equal((false, false), (Shown(tile + "/Collect"), Shown(tile + "/Sparkles")));
			Assert.Equal("freechips_wait", Find(tile).GetComponent<tk2dSprite>().CurrentSprite.name);
		}

		[Fact]
		public void FreeChipsCollectedBeforeTheSaveDataCameFromTheServerStayCollectedOnceItComes()
		{
			StartInLobby(DateTime.UtcNow.AddHours(-5).ToString());
			Run("click LoginDialog/Frame/GuestButton");
			// Logging in as a guest uploads the blob, and the loop waits until the server's copy
			// holds freeChipsTime.
			Until(() => m_Server.Blob("user1", "polarslots", SaveDataKeys.BlobID)?.Contains("freeChipsTime") == true);
			// the server away: the save data cannot come, and with no wait the chips are due at once
			m_Server.Refuse = true;
			Restart("preloading_scene");
			Run("wait 10.5");
			string tile = Tiles + "FreeChipsTile(Clone)";
			// Setting the gap to 0 makes the chips due at once; it is put back to 14400 after the
			// collect so the button is judged by the real gap again.
			Run("set " + tile + " AwardButton.m_lSecondsBetweenFreeChips 0");
			Run("wait 0.02");
			Run("click " + tile + "/Collect");
			Run("set " + tile + " AwardButton.m_lSecondsBetweenFreeChips 14400");
			m_Server.Refuse = false;
			// When the server's blob finally arrives, it must not undo the local collect, so the
			// Collect button stays hidden.
			Until(() => PersistentDataManager.BlobUpdatedFromServer(SaveDataKeys.BlobID));
			Run("wait 0.02");
			Assert.False(Shown(tile + "/Collect"));
		}

		[Fact]
		public void AFreeChipsTimeSavedUnderAnotherLocaleIsRead()
		{
			var culture = CultureInfo.CurrentCulture;
			// Setting the culture before try still restores it in finally, because nothing between
			// the two can throw.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				// A US-style time with PM, read while the culture is German, is more than four
				// hours old, so Collect shows.
				StartInLobby("1/13/2020 10:00:00 PM");
				Assert.True(Shown(Tiles + "FreeChipsTile(Clone)/Collect"));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ADownloadedGameOpensThroughItsBundlesAndNextTimeStraightFromTheCache()
		{
			StartInLobby();
			Run("click " + Tiles + "DownloadTile(Clone)");
			Run("wait 0.02");
			Assert.Equal("GameLoadingScene", ActiveScene);
			Assert.True(Shown("GameLoadingScreen(Clone)/Close"));
			Until(() => ActiveScene == "SevensSlot");
			// The first open leaves two files in the persistent Cache folder.
			Assert.Equal(2, Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Cache")).Length);
			Assert.Contains(Log, l => l.EndsWith("/android/sevensslot_scene.unity3d asset bundle download complete"));

			Run("load lobby_scene");
			// The log is cleared so the checks below see only the second opening, which reaches
			// SevensSlot within one short wait and logs no download.
			Log.Clear();
			Run("click " + Tiles + "DownloadTile(Clone)");
			Run("wait 0.02");
			Assert.Equal("SevensSlot", ActiveScene);
			Assert.DoesNotContain(Log, l => l.StartsWith("Missing") || l.StartsWith("AssetBundleManager - downloading"));
		}

		[Fact]
		public void AFailedDownloadShowsOneErrorAtATimeUntilTheCloseButtonGoesBackToTheLobby()
		{
			// Renaming the scene bundle to .zip makes the server answer 404 for it.
			ShippedConfigsAnd("sc-bundles", Shipped("sc-bundles").Replace("sevensslot_scene.unity3d", "sevensslot_scene.zip"));
			StartInLobby();
			const string dialog = "PersistentObjects(Clone)/DownloadErrorDialog(Clone)";
			int Dialogs() => Find("PersistentObjects(Clone)").transform.Cast<Transform>().Count(t => t.name == "DownloadErrorDialog(Clone)");
			int Failures() => Log.Count(l => l.EndsWith("sevensslot_scene.zip failed with error: 404 Not Found"));
			Run("click " + Tiles + "DownloadTile(Clone)");
			Until(() => Dialogs() == 1);
			Run("sleep 0.3");
			// The short sleeps let any extra failure or dialog appear before the counts are
			// checked: one failure shows one dialog.
			Assert.Equal((1, 1), (Failures(), Dialogs()));
			Assert.Equal("GameLoadingScene", ActiveScene);
			Run("click " + dialog + "/Frame/Accept");
			Until(() => Failures() == 2);
			Run("sleep 0.3");
			// Accept retries the download; the second failure reuses the one dialog instead of
			// stacking another.
			Assert.Equal((2, 1), (Failures(), Dialogs()));
			Run("click GameLoadingScreen(Clone)/Close");
			Run("wait 0.1");
			Assert.Equal("lobby_scene", ActiveScene);
			Assert.Throws<ArgumentException>(() => Find("GameLoadingScreen(Clone)"));
			Run("click " + dialog + "/Frame/Accept");
			Run("sleep 1");
			// After Close has gone back to the lobby, accepting the last dialog starts no further
			// download, and the dialog count drops to 0.
			Assert.Equal((2, 0), (Failures(), Dialogs()));
		}

		[Fact]
		public void AStorePurchaseIsRefusedUnpaidAndCreditsTheChipsWhenPaid()
		{
			// With only 5 chips in SevensSlot, pressing Spin brings up the store dialog.
			PlayerPrefs.SetString("chips", "5");
			Engine.Start("SevensSlot");
			Run("wait 1");
			Run("click HUD/SpinButton");
			Run("wait 0.6");
			string button = "PersistentObjects(Clone)/IAPDialog/Buttons/PurchaseButton(Clone)[1]";
			Assert.Equal("50,000 Chips", Text(button + "/Title"));
			Run("click " + button);
			Assert.Contains("StoreDialog: purchase of com.wildtangent.wildtangentcasino.chips.50k not made", Log);
			Assert.Equal(5, PersistentDataManager.GetChips());
			Unibiller.Paid = true;
			Run("click " + button);
			// Once paid, the 50,000-chip button credits 50,000 on top of the 5 chips.
			Assert.Equal(50005, PersistentDataManager.GetChips());
		}

		[Fact]
		public void TheTutorialWalksANewPlayerFromTheBigSpinToTheCharmAndEnds()
		{
			PlayerPrefs.SetString("xp", "195");
			Engine.Start("preloading_scene");
			FTUEManager.FTUEStates State() => PersistentDataManager.GetFTUEState();
			Run("wait 2.5");
			Assert.Equal(FTUEManager.FTUEStates.BIG_SPIN_RUNNING, State());
			Run("click FTUEManager/InputBlocker");
			// Waits at most 600 steps of 0.02 s, 12 s in all, for the Big Spin to finish.
			for (int i = 0; i < 600 && State() != FTUEManager.FTUEStates.BIG_SPIN_COMPLETE; i++) Run("wait 0.02");
			Run("click FTUEManager/InputBlocker");
			Assert.Equal(FTUEManager.FTUEStates.LOBBY, State());
			// The first Later then GoBack only closes the confirmation; the second Later then
			// PlayAsGuest sets the default login.
			Run("click LoginDialog/Frame/Later");
			Run("click FacebookConfirmation/GoBack");
			Assert.False(Shown("FacebookConfirmation"));
			Run("click LoginDialog/Frame/Later");
			Run("click FacebookConfirmation/PlayAsGuest");
			Assert.Equal(LOGIN_TYPE.DEFAULT_LOGIN, PersistentDataManager.LoginPreference);
			Run("wait 1.5");
			Assert.False(Shown("LoginDialog"));
			Assert.Equal("25,000", Find("FTUEToSlots(Clone)/Chips").GetComponent<TMPro.TextMeshPro>().text);
			Run("click FTUEToSlots(Clone)/LetsPlay");
			Assert.Equal(FTUEManager.FTUEStates.FIRST_SLOT_PLAYING, State());
			Run("wait 2.5");
			Assert.Equal("SevensSlot", ActiveScene);
			Run("click FTUESlots(Clone)");
			Assert.Equal(FTUEManager.FTUEStates.FIRST_LEVEL, State());
			Run("wait 6");
			Assert.Equal("2", Text("LevelUpWindow/Frame/Level"));
			Run("wait 2");
			// The charm prompt appears only once the level-up window is closed.
			Assert.Throws<ArgumentException>(() => Find("FTUEGetCharm(Clone)"));
			Run("click LevelUpWindow/Frame/Close");
			Run("wait 1.5");
			Run("click FTUEGetCharm(Clone)");
			Assert.Equal("Lucky Clover", Text("PersistentObjects(Clone)/IAPDialog/Buttons/PurchaseButton(Clone)/Title"));
			Run("wait 1.5");
			Run("click FTUECharmInStore(Clone)");
			Assert.Equal("clover", CharmManager.EquippedCharm.Name);
			Run("wait 1.5");
			Run("click FTUECharmExplain(Clone)");
			Assert.Equal(9, PlayerPrefs.GetInt("FTUE"));
			// Ten tutorial steps are reported to Firebase, one event each.
			Assert.Equal(10, Log.Count(l => l.StartsWith("Firebase event Tutorial_Step")));
		}

		[Fact]
		public void TheRatePromptComesDueOnWinsInAnySceneAfterTheLaunchesAndThePlayTimeShowsInTheLobbyAndNeverAfterNever()
		{
			// The launch count drops from 15 to 2, every 180 in the file becomes 30, and the event
			// count drops from 5 to 2.
			ShippedConfigsAnd("rate-us", Shipped("rate-us").Replace("\"rateUsPeriodLaunchers\": 15", "\"rateUsPeriodLaunchers\": 2")
				.Replace("180", "30").Replace("\"waitForEventsCount\": 5", "\"waitForEventsCount\": 2"));
			StartInLobby();
			Assert.Equal(DateTime.Today.ToString(), PlayerPrefs.GetString("RateUsData :: firstLaunchDate"));
			Run("wait 31");
			PersistentDataManager.ModifyChipCount(1000);
			PersistentDataManager.ModifyChipCount(1000);
			// On the first launch, 31 s and two wins still bring no prompt.
			Assert.False(Shown("RateUsDialog"));

			Restart("preloading_scene");
			Run("wait 1");
			PersistentDataManager.ModifyChipCount(1000);
			Run("wait 30");
			PersistentDataManager.ModifyChipCount(1000);
			Assert.False(Shown("RateUsDialog"));
			Run("click " + Tiles + "SevensTile(Clone)");
			Run("wait 0.1");
			// Every reel strip holds only symbol 4, so the spin stops on a line of that symbol.
			Slot.Instance.reelStrips = Enumerable.Repeat(new[] { 4 }, 5).ToList();
			Run("click HUD/SpinButton");
			Run("wait 2.1");
			Run("load lobby_scene");
			Run("wait 0.1");
			// The prompt shows on coming back to the lobby after the win in the slot.
			Assert.True(Shown("RateUsDialog"));
			Run("click RateUsDialog/Never");
			Assert.False(Shown("RateUsDialog"));

			Restart("preloading_scene");
			Run("wait 32");
			Run("pause");
			// After Never, a later launch past the 30 s play time shows no prompt.
			Assert.False(Shown("RateUsDialog"));
		}

		[Fact]
		public void AMinimumBetWithoutAGameShowsNothing()
		{
			// A minimum-bet mediator with no game to read from gets one frame, and no exception
			// may be logged.
			new GameObject("MinBet").AddComponent<SlotDownloadMinMaxBetMediator>();
			Run("wait 0.1");
			Assert.DoesNotContain(Log, l => l.Contains("Exception"));
		}

		[Fact]
		public void ACachedGameIsLoadedOnce()
		{
			StartInLobby();
			Run("click " + Tiles + "DownloadTile(Clone)");
			Until(() => ActiveScene == "SevensSlot");
			Run("load lobby_scene");
			Log.Clear();
			Run("click " + Tiles + "DownloadTile(Clone)");
			Run("wait 0.1");
			// The second open of the cached game starts loading once and does not log an
			// already-loaded scene.
			Assert.Equal(1, Log.Count(l => l == "start downloading level"));
			Assert.DoesNotContain(Log, l => l.Contains("Scene already loaded"));
		}

		[Fact]
		public void TwoLevelsCachedAtOnceBothGetTheirBundles()
		{
			StartInLobby();
			string server = Environment.GetEnvironmentVariable(LocalServer.UrlSetting);
			// Each level has a scene bundle and one asset bundle, both at version 1, at the local
			// server's URL.
			LevelDefinition Level(string name) => new LevelDefinition { name = name, sceneBundleDef = new BundleDefinition(server + "/" + name + "_scene.unity3d", 1),
				bundleDefs = new System.Collections.Generic.List<BundleDefinition> { new BundleDefinition(server + "/" + name + "_assets.unity3d", 1) } };
			var (one, two) = (Level("one"), Level("two"));
			one.CacheSlot();
			two.CacheSlot();
			// Both levels are cached at once; each must log its own finish and end with all its
			// bundles cached.
			Until(() => Log.Count(l => l == "Slot Download Finish") == 2);
			Assert.True(one.AllBundlesCached && two.AllBundlesCached);
			Assert.DoesNotContain(Log, l => l.StartsWith("Error downloading bundle"));
		}

		[Fact]
		public void TheLobbyCameraManagerGoesWithTheLobby()
		{
			StartInLobby();
			Run("click " + Tiles + "SevensTile(Clone)");
			Run("wait 0.1");
			Assert.Equal("SevensSlot", ActiveScene);
			// Find throws ArgumentException for a missing path, so the throw shows that the
			// manager was removed with the lobby.
			Assert.Throws<ArgumentException>(() => Find("LobbyCameraManager"));
		}

		[Fact]
		public void ScrolledContentWithBoundsStaysWithinThemUpAndDown()
		{
			StartInLobby();
			Run("click Hamburger/Button");
			Run("wait 0.6");
			const string help = "SettingsDialog/Frame/GeneralPage/Help";
			var content = Find(help + "/Content").GetComponent<ScrollContentContainer>();
			(content.UseBounds, content.bounds) = (true, new Bounds(Vector3.zero, new Vector3(8, 6, 0)));
			Run("drag " + help + " 0 9");
			// With 8 by 6 bounds, dragging 9 units either way stops the content at plus or minus
			// 1.5.
			Assert.Equal(1.5f, content.transform.localPosition.y, 3);
			Run("drag " + help + " 0 -9");
			Assert.Equal(-1.5f, content.transform.localPosition.y, 3);
		}

		[Fact]
		public void ALinkOpenerWhosePlatformLinkIsClearedOpensItsGeneralLinkAgain()
		{
			var opener = Example.Build.Add<URLOpener>(new GameObject("Link"), new { URL = "https://example.com/games" });
			opener.SetUrl("market://details?id=com.example.polarslots");
			opener.OpenURL();
			opener.SetUrl("");
			opener.OpenURL();
			// Log.Last picks the latest open, which must be the general link once the platform
			// link has been set to empty.
			Assert.Equal("Opening URL https://example.com/games", Log.Last(l => l.StartsWith("Opening URL")));
		}
	}
}

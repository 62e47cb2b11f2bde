/*
 * Drives the game from the Init scene through start-up and the main menu, checking the rules
 * config read at start, the starting and collected balance, scene loading through the loading
 * screen, the sound and music players, a settings toggle, the event bus and event logging. Most
 * tests start the engine at Init and wait four seconds for the menu before acting. Balances and
 * volumes are checked again after Restart to show they are kept.
 */
using System.Collections.Generic;
using System.Linq;
using MessageSystem;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	public class StandaloneTests : GameTest
	{
		static string Text(string path) => Find(path).GetComponent<TextMeshProUGUI>().text;

		[Fact]
		public void StartReadsTheRulesAndLoadsTheMainMenuWithTheStartingBalance()
		{
			// The rules arrive as a JSON config. Its starting balance of 1234 shows as "1,234" on
			// the menu and at the end of the free-chips amount, and is written to the balance
			// player pref. The strike reward of 3 shows the bowler rules were read too.
			Configs(("standalone-rules", "{\"StartingBalance\": 1234, \"bustoutFreeChips\": 10, \"BonusgameFee\": [{\"gametype\": \"WHEELSPIN\", \"fee\": 5}], \"BonusBowlerRules\": [{\"pinreward\": 1, \"sparereward\": 2, \"strikereward\": 3}]}"));
			Engine.Start("Init");
			Run("wait 4");
			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
			Assert.Equal("1,234", Text("MainMenu/Balance"));
			Assert.EndsWith("1,234", Text("MainMenu/FreeChips/Amount"));
			Assert.Equal(3, StandaloneLevelController.Instance.StandaloneRulecController.BonusGameRewardsVals.strikeReward);
			Assert.False(Find("LoadingScreen").activeSelf);
			Assert.Equal(1234, PlayerPrefs.GetInt("playerData.PlayerBalance"));
		}

		[Theory]
		[InlineData(null)]
		[InlineData("  ")]
		public void AMissingOrEmptyRulesConfigStopsAtTheStart(string rules)
		{
			// Null means no rules config at all and whitespace an empty one. Either way start-up
			// must halt in Init, leave the scene at build index 2 unloaded and log a ConfigReader
			// message.
			if (rules == null) Configs();
			else Configs(("standalone-rules", rules));
			Engine.Start("Init");
			Run("wait 4");
			Assert.Equal("Init", SceneManager.GetActiveScene().name);
			Assert.False(SceneManager.GetSceneByBuildIndex(2).isLoaded);
			Assert.Contains(Log, l => l.StartsWith("ConfigReader: "));
		}

		[Fact]
		public void FreeChipsAreCreditedWithTheChipFlyAndKeptAcrossARestart()
		{
			Engine.Start("Init");
			Run("wait 4");
			Run("click MainMenu/FreeChips/CollectButton");
			// The balance label shows the new total at once, before the chips fly.
			Assert.Equal("10,000", Text("MainMenu/Balance"));
			Run("wait 0.5");
			var chips = SceneManager.GetSceneByBuildIndex(2).GetRootGameObjects().Where(g => g.name == "Chip(Clone)").ToList();
			Assert.NotEmpty(chips);
			Run("wait 3");
			// Unity's overloaded equality makes a destroyed object compare equal to null, so this
			// shows every chip clone is gone once the flight is over.
			Assert.All(chips, c => Assert.True(c == null));

			Restart("Init");
			Run("wait 4");
			Assert.Equal("10,000", Text("MainMenu/Balance"));
		}

		[Fact]
		public void PlayLoadsTheGameThroughTheLoadingSceneAndUnloadReturnsToTheMenu()
		{
			Engine.Start("Init");
			Run("wait 4");
			var progress = new List<float>();
			// Subscribed before the click so the whole sequence is seen: it starts at -1, passes
			// 0.9 and ends at 1.
			StandaloneLevelController.Instance.onProgressEvent += progress.Add;
			Run("click MainMenu/PlayButton");
			Run("wait 1");
			Assert.True(Find("LoadingScreen").activeSelf);
			Assert.False(Find("MainMenu").activeSelf);
			Run("wait 3");
			Assert.Equal("PolarBowler", SceneManager.GetActiveScene().name);
			Assert.False(Find("LoadingScreen").activeSelf);
			Assert.Equal(-1f, progress.First());
			Assert.Contains(0.9f, progress);
			Assert.Equal(1f, progress.Last());

			Run("call StandaloneLevelController StandaloneLevelController.UnloadGameScene");
			Run("wait 4");
			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
			Assert.False(SceneManager.GetSceneByBuildIndex(3).isLoaded);
			Assert.True(Find("MainMenu").activeSelf);
		}

		[Fact]
		public void SoundsPlayLoopAndStopFromThePoolAndVolumesAreKept()
		{
			Engine.Start("Init");
			Run("wait 4");
			var sfx = SFXPlayer.Instance;
			var backend = (LocalBackend)BackendFactory.GetBackendInstance();
			// Ding lasts one second and Hum half a second at 44100 samples a second. Hum is
			// looped, so after Ding is stopped and two seconds pass only the loop is still
			// playing.
			var ding = AudioClip.Create("Ding", 44100, 1, 44100, false);
			var hum = AudioClip.Create("Hum", 22050, 1, 44100, false);
			backend.PlaySound(ding);
			backend.PlaySound(hum, true);
			var sources = sfx.GetComponentsInChildren<AudioSource>();
			Assert.Equal(2, sources.Count(s => s.isPlaying));
			backend.StopSound(ding);
			Run("wait 2");
			Assert.Equal(new[] { "Hum" }, sources.Where(s => s.isPlaying).Select(s => s.clip.name));
			backend.StopAllSounds();
			Assert.DoesNotContain(sources, s => s.isPlaying);

			backend.SetSoundVolume(0.5f);
			backend.SetMusicVolume(0.25f);
			Restart("Init");
			// Read back after the restart, so the volumes set before it must outlast it.
			Assert.Equal(0.5f, SFXPlayer.Instance.Volume);
			Assert.Equal(0.25f, MusicPlayer.Instance.Volume);
		}

		[Fact]
		public void TheMenuMusicStartsShortlyAfterTheMenuAndFadesOut()
		{
			Engine.Start("Init");
			// Nothing plays three seconds after start, but the menu theme has begun by five.
			Run("wait 3");
			var players = Find("MusicPlayer").GetComponentsInChildren<AudioSource>();
			Assert.DoesNotContain(players, p => p.isPlaying);
			Run("wait 2");
			Assert.Contains(players, p => p.isPlaying && p.clip.name == "MenuTheme");
			MusicPlayer.Instance.FadeOutMusic(1f);
			Run("wait 0.5");
			// Halfway through the one-second fade the base volume sits between 0.3 and 0.7. Once
			// the fade ends the sources have stopped and the base volume is back at 1.
			Assert.InRange(MusicPlayer.Instance.BaseVolume, 0.3f, 0.7f);
			Run("wait 1");
			Assert.DoesNotContain(players, p => p.isPlaying);
			Assert.Equal(1f, MusicPlayer.Instance.BaseVolume);
		}

		[Fact]
		public void TheSettingsToggleFlipsItsPlayerPref()
		{
			Engine.Start("Init");
			Run("wait 4");
			Run("click MainMenu/NotificationsToggle");
			Assert.Equal(0, PlayerPrefs.GetInt("localnotifications_enabled"));
			Assert.True(Find("MainMenu/NotificationsToggle/Off").activeSelf);
			Run("click MainMenu/NotificationsToggle");
			Assert.Equal(1, PlayerPrefs.GetInt("localnotifications_enabled"));
			Assert.True(Find("MainMenu/NotificationsToggle/On").activeSelf);
		}

		[Fact]
		public void TheEventBusDeliversBlockingAtOnceAndAsyncOnTheNextUpdateByPriority()
		{
			Engine.Start("Init");
			var heard = new List<string>();
			// The listener registered with 5 hears each event before the one registered with 1. A
			// blocking dispatch reaches both before it returns, while an async one waits for the
			// next update, here within 0.02 seconds.
			GameEventBus.RegisterEventListener(typeof(LevelUpEvent), m => heard.Add("low " + ((LevelUpEvent)m).Level), 1);
			GameEventBus.RegisterEventListener(typeof(LevelUpEvent), m => heard.Add("high " + ((LevelUpEvent)m).Level), 5);
			GameEventBus.DispatchBlockingEvent(new LevelUpEvent(2));
			Assert.Equal(new[] { "high 2", "low 2" }, heard);
			GameEventBus.DispatchAsyncEvent(new LevelUpEvent(3));
			Assert.Equal(2, heard.Count);
			Run("wait 0.02");
			Assert.Equal(new[] { "high 2", "low 2", "high 3", "low 3" }, heard);
		}

		[Fact]
		public void BackendEventsReachAnalyticsAndTheFirebaseLog()
		{
			Engine.Start("Init");
			Assert.Contains("Firebase event app_open", Log);
			BackendFactory.GetBackendInstance().LogEvent("Gameplay", "Spin", new Dictionary<string, string> { { "bet", "100" } });
			Assert.Contains(Log, l => l.StartsWith("Firebase event Gameplay_Spin") && l.Contains("bet") && l.Contains("100"));
		}
	}
}

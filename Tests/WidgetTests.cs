/*
 * Tests of the scenes' dialogs, widgets, labels, layout, effects and small data utilities, each
 * driven through GameTest. Every test first loads its own scene with Engine.Start, or sets up data
 * without one. It then steps the game with Run commands such as click, wait, drag, call, set, load
 * and rotate, and checks object positions, texts and alphas, or lines written to Log. Objects are
 * found by slash-separated hierarchy paths. Dialogs made by DialogFactory appear under the Factory
 * root, which stays across scene loads.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CallaZa;
using MessageSystem;
using TMPro;
using UnityEngine;
using Utils;
using Xunit;

namespace Tests
{
	// The building blocks the scenes use: dialogs, widgets, labels, layout and effect helpers in the lobby and the slot
	// game, and the small utilities.
	public class WidgetTests : GameTest
	{
		/// <summary>
		/// Root object under which DialogFactory's dialogs appear, as the dialog paths in these
		/// tests show.
		/// </summary>
		const string Factory = "PersistentObjects(Clone)";

		static Vector3 Position(string path) => Find(path).transform.position;
		static string Text(string path) => Find(path).GetComponent<tk2dTextMesh>().text;
		static string[] Texts(string path) => Find(path).GetComponentsInChildren<TextMeshPro>().Select(t => t.text).ToArray();
		/// <summary>
		/// Reads the sprite's alpha when the object has a tk2d sprite, and otherwise the alpha of
		/// its tk2d text mesh.
		/// </summary>
		static float Alpha(string path) => Find(path).GetComponent<tk2dBaseSprite>()?.color.a ?? Find(path).GetComponent<tk2dTextMesh>().color.a;
		static bool Exists(string path)
		{
			// An ArgumentException from Find is treated as the object being absent, so tests can
			// assert that something is gone.
			try { return Find(path) != null; }
			catch (System.ArgumentException) { return false; }
		}

		static void InLobby()
		{
			Engine.Start(PreloadingScene.SCENE_NAME);
			Run("wait 0.2");
		}

		[Fact]
		public void SettingsSlideInOverTheShadeAndDimTheScreenUntilClosed()
		{
			InLobby();
			Run("click SettingsButton");
			// Straight after the click, the frame is still below the screen. After 0.6 s it has
			// slid to z -5, with the back shade at 0.6 alpha.
			Assert.True(Position("SettingsDialog/Frame").y < -5f);
			Run("wait 0.6");
			Assert.Equal(new Vector3(0, 0, -5), Position("SettingsDialog/Frame"));
			Assert.Equal(0.6f, Alpha("BackShade"), 3);
			Assert.Equal(-4f, Position("ScreenShade").z);
			Run("click SettingsDialog/Frame/Tabs/Support");
			Run("click SettingsDialog/Frame/SupportPage/Rate");
			// The shade sits one unit behind the top dialog: -4 under the settings dialog at -5,
			// and -9 once the rate dialog stacks above it. Closing that dialog brings the shade
			// back to -4.
			Assert.Equal(-9f, Position("ScreenShade").z);
			Run("click RateUsDialog/No");
			Assert.Equal(-4f, Position("ScreenShade").z);
			Run("click SettingsDialog/Frame/Close");
			Run("wait 0.6");
			Assert.False(Find("SettingsDialog").activeSelf);
			Assert.False(Find("BackShade").activeSelf);
		}

		[Fact]
		public void SystemDialogsStackAndGoOnceAnsweredWithTheirActions()
		{
			InLobby();
			var actions = new List<string>();
			var network = DialogFactory.Instance.ShowDialog(DialogFactory.DialogType.DLG_NETWORK_ERROR, () => actions.Add("shown"), () => actions.Add("hidden"));
			network.GetComponent<DestroyCB>().Callback += () => actions.Add("destroyed");
			Run($"call {Factory} DialogFactory.ShowDialog DLG_NEW_VERSION");
			Run("wait 0.6");
			// Both dialogs are up, but only the shown callback has fired. Hidden and destroyed
			// come only after the network dialog is answered.
			Assert.Equal(new[] { "shown" }, actions);
			Assert.Equal("Connection lost", Text(Factory + "/NetworkErrorDialog(Clone)/Frame/Shadow"));
			Assert.Equal(-5f, Position(Factory + "/NewVersionDialog(Clone)/Frame").z);
			Assert.Equal(-4f, Position("ScreenShade").z);

			// The top dialog is answered first, then the one beneath it. After that, no
			// MessageDialog is left under the factory, even among inactive objects.
			Run($"click {Factory}/NewVersionDialog(Clone)/Frame/Reject");
			Run($"click {Factory}/NetworkErrorDialog(Clone)/Frame/Accept");
			Run("wait 0.6");
			Assert.Equal(new[] { "shown", "hidden", "destroyed" }, actions);
			Assert.Empty(Find(Factory).GetComponentsInChildren<MessageDialog>(true));

			// a level whose download fails: the download error, again on the first layer
			new LevelDefinition { name = "SevensSlot", sceneBundleDef = new BundleDefinition("http://127.0.0.1:9/sevens", 1), bundleDefs = new List<BundleDefinition>() }.CacheSlot();
			// The failed download raises a download error dialog at z 0, the first layer, because
			// no other dialog remains.
			Run("sleep 1");
			Assert.Equal(0f, Position(Factory + "/DownloadErrorDialog(Clone)/Frame").z);
			Run($"call {Factory} DialogFactory.ShowDialog DLG_SWRVEBLOCKER");
			// A dialog type without a prefab only logs this message.
			Assert.Contains("DialogFactory: Missing prefab for :DLG_SWRVEBLOCKER", Log);
		}

		[Fact]
		public void DisposingWhenNoDialogRemainsKeepsTheNextOnTheFirstLayer()
		{
			InLobby();
			var stray = DialogFactory.Instance.ShowDialog(DialogFactory.DialogType.DLG_NETWORK_ERROR);
			Run($"click {Factory}/NetworkErrorDialog(Clone)/Frame/Accept");
			Run("wait 0.6");
			// This disposes a dialog that was already answered and removed. The call logs a
			// message and must not shift the layer count, so the next dialog still opens at z 0.
			DialogFactory.Instance.Dispose(stray);
			Assert.Contains("DialogFactory: Trying to dispose dialog when none remain", Log);
			DialogFactory.Instance.ShowDialog(DialogFactory.DialogType.DLG_NEW_VERSION);
			Assert.Equal(0f, Position(Factory + "/NewVersionDialog(Clone)/Frame").z);
		}

		[Fact]
		public void TheRateUsAnswerLeadsToTheStoreOrToSupport()
		{
			InLobby();
			Run("call RateUsDialog SequenceDialog.Present");
			Run("click RateUsDialog/Yes");
			// Yes swaps this dialog for the rate dialog. There, Later opens no link and Rate opens
			// the store page.
			Assert.False(Find("RateUsDialog").activeSelf);
			Run("click RateDialog/Later");
			Assert.DoesNotContain(Log, l => l.StartsWith("OpenURL"));

			Run("call RateUsDialog SequenceDialog.Present");
			Run("click RateUsDialog/Yes");
			Run("click RateDialog/Rate");
			Assert.Contains("OpenURL market://details?id=com.example.polarslots", Log);

			Run("call RateUsDialog SequenceDialog.Present");
			// No leads to the feedback dialog instead. Close sends nothing, while Send opens a
			// mail link and hides the dialog.
			Run("click RateUsDialog/No");
			Assert.False(Find("RateDialog").activeSelf);
			Run("click FeedbackDialog/Close");
			Assert.DoesNotContain(Log, l => l.StartsWith("OpenURL mailto:"));
			Run("call RateUsDialog SequenceDialog.Present");
			Run("click RateUsDialog/No");
			Run("click FeedbackDialog/Send");
			Assert.Contains(Log, l => l.StartsWith("OpenURL mailto:support@examplegames.example"));
			Assert.False(Find("FeedbackDialog").activeSelf);
		}

		[Fact]
		public void TabsKeepOneOnWhileTheSliderAndTheHelpFollowADrag()
		{
			InLobby();
			Run("click SettingsButton");
			Run("wait 0.6");
			const string page = "SettingsDialog/Frame/GeneralPage/";
			Assert.False(Find("SettingsDialog/Frame/SupportPage").activeSelf);
			Run("click SettingsDialog/Frame/Tabs/Support");
			// Clicking the active tab a second time keeps it on, and the other page stays hidden.
			Run("click SettingsDialog/Frame/Tabs/Support");
			Assert.True(Find("SettingsDialog/Frame/SupportPage").activeSelf);
			Assert.False(Find(page).activeSelf);
			Run("click SettingsDialog/Frame/Tabs/General");

			Run($"drag {page}Volume 1 0");
			// A drag of 1 unit puts the knob at local x 1 and the value at 0.75, with the fill
			// scaled to match. A drag of 9 clamps the value at 1.
			Assert.Equal(0.75f, Find(page + "Volume").GetComponent<Slider>().Value, 3);
			Assert.Equal(0.75f, Find(page + "Volume/Fill").transform.localScale.x, 3);
			Assert.Equal(1f, Find(page + "Volume/Knob").transform.localPosition.x, 3);
			Run($"drag {page}Volume 9 0");
			Assert.Equal(1f, Find(page + "Volume").GetComponent<Slider>().Value);

			Run($"drag {page}Help 0 9");
			// The help content follows a vertical drag but clamps between 0 and 3.
			Assert.Equal(3f, Find(page + "Help/Content").transform.localPosition.y, 3);
			Run($"drag {page}Help 0 -9");
			Assert.Equal(0f, Find(page + "Help/Content").transform.localPosition.y, 3);
		}

		[Fact]
		public void LobbyLabelsCountUpShowTheVersionAndFeedThreeMessages()
		{
			InLobby();
			Run("call HUD/Chips NumberContainer.SetNumber 25000");
			Run("wait 0.5");
			// The number counts up: halfway through, it shows 12,500 with thousands separators,
			// and by 1.1 s it shows the final 25,000.
			Assert.Equal("12,500", Text("HUD/Chips"));
			Run("wait 0.6");
			Assert.Equal("25,000", Text("HUD/Chips"));
			Assert.Equal("Version 1.0", Find("HUD/Version").GetComponent<TextMeshPro>().text);
			Run("click SettingsButton");
			Run("click SettingsDialog/Frame/Tabs/Support");
			// The lobby HUD and the support page write the same version in two formats.
			Assert.Equal("v1.0", Text("SettingsDialog/Frame/SupportPage/Version"));

			foreach (var m in new[] { "Welcome back!", "Free chips are ready", "Level 2!", "You won 500" })
				Run($"call MessageFeed MessageDisplay.AddMessage \"{m}\"");
			Run("wait 0.6");
			var shown = Find("MessageFeed").GetComponentsInChildren<tk2dTextMesh>().Select(t => t.text).ToArray();
			// After four messages, the feed shows only the latest three, oldest first.
			Assert.Equal(new[] { "Free chips are ready", "Level 2!", "You won 500" }, shown);
		}

		[Theory]
		[InlineData(125f, "02:05")]
		[InlineData(90061f, "25:01:01")]
		public void TheBonusTimerShowsHoursOnlyFromAnHourOn(float seconds, string text)
		{
			InLobby();
			Run($"set HUD/BonusTimer TimeContainer.Seconds {seconds}");
			Assert.Equal(text, Text("HUD/BonusTimer"));
		}

		[Fact]
		public void TheLastWinRollsUpThenSparklesForAWhile()
		{
			Engine.Start("PolarBowler");
			Run("call HUD/LastWin MultiTextMeshProxy.SetText 1,500");
			Run("wait 0.1");
			// Both text copies under LastWin roll up together: each is still below 1500 at 0.1 s.
			// The sparkles switch on only when the roll reaches its target.
			Assert.All(Texts("HUD/LastWin"), t => Assert.True(int.Parse(t.Replace(",", "")) < 1500));
			Assert.False(Find("HUD/LastWin/Sparkles").activeSelf);
			Run("wait 0.5");
			Assert.Equal(new[] { "1,500", "1,500" }, Texts("HUD/LastWin"));
			Assert.True(Find("HUD/LastWin/Sparkles").activeSelf);
			Run("call HUD/LastWin/Sparkles SyncParticleBoxToTextMeshPro.SyncParticleBoxToText");
			var face = Find("HUD/LastWin/Face").GetComponent<TextMeshPro>();
			// The particle box takes the face text's preferred width and height, with a depth of
			// 1.
			Assert.Equal(new Vector3(face.preferredWidth, face.preferredHeight, 1), Find("HUD/LastWin/Sparkles").GetComponent<ParticleSystem>().shape.box);
			Run("wait 1.5");
			Assert.False(Find("HUD/LastWin/Sparkles").activeSelf);
			Run("call HUD/LastWin MultiTextMeshProxy.SetText Jackpot!");
			// Text that is not a number is set at once on both copies, with no roll-up.
			Assert.Equal(new[] { "Jackpot!", "Jackpot!" }, Texts("HUD/LastWin"));

			// sparkles that are not a box can't follow the text
			var sphere = Example.Build.Obj("Sparkles", null, false);
			var shape = Example.Build.Add<ParticleSystem>(sphere).shape;
			shape.shapeType = ParticleSystemShapeType.Sphere;
			Example.Build.Add<SyncParticleBoxToTextMeshPro>(sphere, new { Particles = sphere.GetComponent<ParticleSystem>() });
			sphere.SetActive(true);
			// The component logs this complaint as soon as it is enabled on particles that do not
			// have a box shape.
			Assert.Contains(Log, l => l.Contains("only particles with a box shape"));
		}

		[Fact]
		public void TheLayoutFitsTheViewTheCornerAndThePlatform()
		{
			InLobby();
			// A 16:9 view that is 10 units tall is 17.78 wide, half-width 8.89. The settings
			// button sits 0.5 in from the right edge at y 4.5, and the tooltip sits 2 in from that
			// edge.
			Assert.Equal(16f / 9 * 10, Find("Background").GetComponent<Renderer>().bounds.size.x, 3);
			Assert.Equal(16f / 9 * 5 - 0.5f, Position("SettingsButton").x, 3);
			Assert.Equal(4.5f, Position("SettingsButton").y, 3);
			Assert.Equal(16f / 9 * 5 - 2, Position("HUD/Chips/Tooltip").x, 3);
			// One platform's button is present and the other platform's is absent.
			Assert.True(Exists("HUD/GooglePlayGames"));
			Assert.False(Exists("HUD/RestorePurchases"));

			Run("load PolarBowler");
			Assert.Equal(new Vector2(16f / 9 * 10, 10), ((RectTransform)Find("Backdrop").transform).sizeDelta);
			Assert.Equal("Background", Find("Sunburst").GetComponent<Renderer>().sortingLayerName);
			Assert.Equal(4.75f, Position("HUD/Logo/Glow").y, 3);
			Run("rotate Portrait");
			Run("wait 0.1");
			// After turning to portrait, the glow moves from 4.75 to 4.5 + 0.25 × 0.75 = 4.6875.
			Assert.Equal(4.5f + 0.25f * 0.75f, Position("HUD/Logo/Glow").y, 3);
		}

		[Fact]
		public void SlotEffectsTurnSwimSnowAndSoundByKey()
		{
			Engine.Start("PolarBowler");
			Run("wait 3");
			Assert.Equal(135f, Find("Sunburst").transform.eulerAngles.z, 1);
			Assert.Equal(0f, Position("Fish").x, 1);
			Assert.Equal(-4f, Position("Fish").y, 1);
			// The opening flurry exists at 3 s and is destroyed by 3.1 s.
			Assert.True(Exists("OpeningFlurry"));
			Run("wait 0.1");
			Assert.False(Exists("OpeningFlurry"));
			Run("wait 3");
			Assert.InRange(Position("Fish").x, -8f, -7f);
			Run("set Snow FXContainer.UniformScale 2");
			// UniformScale 2 doubles the start size of the effect and of its child emitter alike,
			// giving 0.4 and 0.2.
			Assert.Equal(0.4f, Find("Snow").GetComponent<ParticleSystem>().startSize, 3);
			Assert.Equal(0.2f, Find("Snow/Flakes").GetComponent<ParticleSystem>().startSize, 3);

			Run("call Ambience KeyedAudioSourceControl.ControlAudioSourcesForKey Excited");
			// The Excited key stops Wind and plays Crowd. An unknown key leaves the sources as
			// they were.
			Assert.False(Find("Ambience/Wind").GetComponent<AudioSource>().isPlaying);
			Assert.True(Find("Ambience/Crowd").GetComponent<AudioSource>().isPlaying);
			Run("call Ambience KeyedAudioSourceControl.ControlAudioSourcesForKey Unknown");
			Assert.True(Find("Ambience/Crowd").GetComponent<AudioSource>().isPlaying);

			Run("call OutOfChipsDialog BustoutCheck.CheckBustout");
			// Calling CheckBustout is expected to write this line to the log.
			Assert.Contains("This should not be used", Log);
		}

		[Fact]
		public void PullingTheLeverPlaysItsSound()
		{
			// Seeds the stored balance before Init runs, so the slot starts with chips.
			PlayerPrefs.SetInt("playerData.PlayerBalance", 5000);
			Engine.Start("Init");
			Run("wait 4");
			Run("click MainMenu/PlayButton");
			Run("wait 4");
			Assert.Equal("Version 1.0", Find("MainMenu/Version").GetComponent<TextMeshProUGUI>().text);
			Run("click Slot/SpinButton");
			Run("wait 0.1");
			// Started lists the clip names this source has begun, here exactly one lever pull per
			// spin.
			Assert.Equal(new[] { "LeverPull" }, Find("Slot/Lever").GetComponent<AudioSource>().Started);
		}

		[Fact]
		public void AnEffectScaledBeforeItStartsIsScaledOnce()
		{
			Engine.Start("PolarBowler");
			var fx = Object.Instantiate(Find("Snow")).GetComponent<FXContainer>();
			fx.UniformScale = 3;
			Run("wait 0.1");
			// A scale of 3 gives 0.6 and 0.3, three times the unscaled 0.2 and 0.1. A scale set
			// before the effect starts is therefore applied once, not again when it starts.
			Assert.Equal(0.6f, fx.GetComponent<ParticleSystem>().startSize, 3);
			Assert.Equal(0.3f, fx.transform.Find("Flakes").GetComponent<ParticleSystem>().startSize, 3);
		}

		[Fact]
		public void LobbyEffectsFadeFloatHideAndOutliveTheScene()
		{
			InLobby();
			Run("set WelcomeBanner Fader.Opacity 0.5");
			Run("wait 0.1");
			Assert.Equal(0.5f, Alpha("WelcomeBanner"), 3);
			// Opacity reaches both the banner's sprite and its child text.
			Assert.Equal(0.5f, Alpha("WelcomeBanner/Text"), 3);
			Run("call WelcomeBanner Disabler.Disable");
			Assert.False(Find("WelcomeBanner").activeSelf);

			var y = Position("WelcomeBonus").y;
			Run("wait 0.6");
			// The bonus drifts upward while fading, and it is destroyed within 1.6 s.
			Assert.True(Position("WelcomeBonus").y > y);
			Assert.True(Alpha("WelcomeBonus") < 1f);
			Run("wait 1");
			Assert.False(Exists("WelcomeBonus"));

			Run("load BlackJack");
			// These objects outlive the switch to another scene.
			Assert.True(Exists("MessageFeed"));
			Assert.True(Exists("DialogCamera"));
			Assert.True(Exists("ScreenShade"));
		}

		[Fact]
		public void SupportButtonsWriteAndLinkAndTheDebugMenuHides()
		{
			InLobby();
			Assert.False(Find("DebugMenu").activeSelf);
			Run("call DebugMenu DebugButtons.SimulateConnectionLoss");
			Assert.Contains("SimulateConnectionLoss", Log);
			Run("click SettingsButton");
			Run("click SettingsDialog/Frame/Tabs/Support");
			// The support page shows the device identifier, and the mail link's body carries it
			// too.
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, Text("SettingsDialog/Frame/SupportPage/DeviceID"));
			Run("click SettingsDialog/Frame/SupportPage/Email");
			var mail = Log.Last(l => l.StartsWith("OpenURL"));
			Assert.StartsWith("OpenURL mailto:support@examplegames.example?subject=Example%20Games%20Casino%20Support&body=", mail);
			Assert.Contains(SystemInfo.deviceUniqueIdentifier, mail);
			Run("click SettingsDialog/Frame/SupportPage/MoreGames");
			Assert.Equal("OpenURL https://play.google.com/store/apps/developer?id=Example+Games", Log.Last());
		}

		[Theory]
		[InlineData("a.b.c", 1)]
		[InlineData("x.c", -1)]
		[InlineData("c", 2)]
		[InlineData("a.b", -1)]
		public void DottedPathsReadOnlyWhereEveryKeyOnTheWayIsThere(string path, int value)
		{
			var data = new StructuredData("{\"a\": {\"b\": {\"c\": 1}}, \"c\": 2}");
			// "a.b" ends on an object rather than a number, and "x.c" misses its first key, so
			// both return the default -1.
			Assert.Equal(value, data.GetInt(path, -1));
		}

		[Fact]
		public void SettingADeepPathMakesItsKeysAndLeavesTheShallowOnes()
		{
			ConfigData.SetData("{\"a\": {\"b\": 1}, \"c\": 2}");
			ConfigData.Instance.SetAddValue("x.y.c", 5);
			ConfigData.Instance.SetAddValue("a.b", 3);
			Assert.Equal(2, ConfigData.Instance.GetInt("c", -1));
			Assert.Equal(5, ConfigData.Instance.GetInt("x.y.c", -1));
			// Setting "x.y.c" creates the x and y objects, and "a.b" overwrites its value.
			// Serialized keys keep their insertion order: a, c, then the new x.
			Assert.Equal("{\"a\":{\"b\":3},\"c\":2,\"x\":{\"y\":{\"c\":5}}}", ConfigData.Instance.Serialize());
			ConfigData.SetData("not json");
			// Unparsable data only logs "Invalid JSON".
			Assert.Contains("Invalid JSON", Log);
		}

		[Theory]
		[InlineData(5, null)]
		[InlineData(10, "bronze")]
		[InlineData(75, "silver")]
		public void ARangeTakesTheValueOfTheGreatestKeyNotAboveIt(int key, string value)
		{
			var ranges = new RangeDictionary<string> { [10] = "bronze", [50] = "silver", [100] = "gold" };
			// 5 is below every key, so it gives null. 10 matches bronze exactly, and 75 falls to
			// the greatest key not above it, 50, giving silver.
			Assert.Equal(value, ranges[key]);
		}

		[Fact]
		public void ACachedConfigIsLoadedBackOnlyOnceSaved()
		{
			Assert.Equal("", new CachedDataModel("rules", "2", null).LoadCachedConfig());
			new CachedDataModel("rules", "2", "{\"fee\": 5}").SaveCachedConfig();
			Assert.Equal("{\"fee\": 5}", new CachedDataModel("rules", "2", null).LoadCachedConfig());
			// The cache file is named from the name and the version, so version 3 finds nothing
			// and returns the empty string.
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "rules2.json")));
			Assert.Equal("", new CachedDataModel("rules", "3", null).LoadCachedConfig());

			var deck = Enumerable.Range(1, 52).ToList();
			// Sorting the shuffled list gives back 1 to 52, so the shuffle is a permutation: no
			// card is lost or duplicated.
			Assert.Equal(deck, Casino_BlackJack.Shuffler.ShuffleList(deck).OrderBy(c => c));
		}

		[Fact]
		public void ASingletonReadBeforeItsAwakeIsKept()
		{
			Engine.RegisterScene("Bus", () =>
			{
				// AutospinMenu is created before GameEventBus. The level-up event must still reach
				// it and turn autospin off.
				new GameObject("AutospinMenu").AddComponent<AutospinMenu>();
				new GameObject("GameEventBus").AddComponent<GameEventBus>();
			});
			Engine.Start("Bus");
			Run("wait 0.02");
			Assert.True(Exists("GameEventBus"));
			AutospinMenu.AutoSpinning = true;
			GameEventBus.DispatchBlockingEvent(new LevelUpEvent(2));
			Assert.False(AutospinMenu.AutoSpinning);
		}
	}
}

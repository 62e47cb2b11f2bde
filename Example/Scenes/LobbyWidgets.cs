// Scene "lobby_scene", its widgets: the background filling the view; the HUD's chips counter, bonus timer, version and
// platform buttons; the welcome banner and bonus; the settings dialog over the back shade (tabs, volume slider, help
// scroll, support e-mail, device id, version, more games), opened from the settings button in the top right corner; the
// rate-us dialogs that follow one another; the debug menu. The message feed, the screen shade and the dialog camera,
// which outlive their scene, come with "loading_scene". And the system dialogs of the PersistentObjects' dialog factory.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static void LobbyWidgets(Transform hud)
		{
			Add<ScaleAnchor>(Sized(Obj("Background", null, new Vector3(0, 0, 10)), 2, 2));

			var chips = Obj("Chips", hud, new Vector3(7, 4.5f, 0));
			Add<tk2dTextMesh>(chips);
			Add<NumberContainer>(chips, new { AnimTime = 1f, FormatString = "N0" });
			var tooltip = Obj("Tooltip", chips.transform, new Vector3(1, -1, 0));
			Add<tk2dTextMesh>(tooltip).text = "Chips to play with";
			Add<ScreenClamp>(Sized(tooltip, 4, 1));
			var timer = Obj("BonusTimer", hud, new Vector3(7, 3.5f, 0));
			Add<tk2dTextMesh>(timer);
			Add<TimeContainer>(timer);
			Add<VersionTMP>(Obj("Version", hud, new Vector3(-7, -4.5f, 0)));
			Add<PlatformDependent>(Obj("GooglePlayGames", hud), new { ActivePlatforms = new[] { "GooglePlay" }, bDestroy = true });
			Add<PlatformDependent>(Obj("RestorePurchases", hud), new { ActivePlatforms = new[] { "iOS" }, bDestroy = true });

			var banner = Add<tk2dSprite>(Obj("WelcomeBanner", null, new Vector3(0, 2, 0))).gameObject;
			Add<tk2dTextMesh>(Obj("Text", banner.transform)).text = "Welcome back!";
			Add<Fader>(banner);
			Add<Disabler>(banner);
			var bonus = Obj("WelcomeBonus", null, new Vector3(0, 1, 0));
			Add<tk2dTextMesh>(bonus).text = "+1,000";
			Add<ColorContainer>(bonus);
			Add<FloatingObject>(bonus, new { Offset = new Vector2(0, 2), MoveTime = 1f, FadeTime = 1f, FadeDelay = 0.5f, FinalAlpha = 0f, bScale = false });

			var shade = Add<tk2dSprite>(Obj("BackShade", null, new Vector3(0, 0, -1))).gameObject;
			Add<BackShade>(shade);

			var rateUs = LobbyRateUs();
			LobbyRateUsCheck(rateUs);
			var settings = LobbySettings(shade.GetComponent<BackShade>(), rateUs);
			LobbyHamburger(settings);
			var button = Sized(Add<tk2dSprite>(Obj("SettingsButton")).gameObject, 1, 1);
			Add<ScreenAnchor>(button, new { MyX = 1f, MyY = 1f, ScreenX = 1f, ScreenY = 1f });
			Add<OpenDialog>(button, new { dialog = settings });
			Add<tk2dUIItem>(button, new { sendMessageTarget = button, SendMessageOnClickMethodName = "Open" });

			var debug = Obj("DebugMenu");
			var debugButtons = Add<DebugButtons>(debug);
			foreach (var method in new[] { "SimulateConnectionLoss", "EndSimulateConnectionLoss", "ResetFTUE", "ResetDailySpin" })
			{
				var b = Obj(method, debug.transform);
				Add<Button>(b);
				OnClick(b, debugButtons, method);
			}
		}

		// The casino's overlays, made once: the message feed, the screen shade behind the topmost pop-up and the dialogs'
		// camera.
		static void CasinoOverlays()
		{
			var feed = Obj("MessageFeed", null, new Vector3(-6, 3, 0));
			var message = Prefab("Message", m =>
			{
				Add<tk2dTextMesh>(m);
				Add<TextContainer>(m);
				Add<ColorContainer>(m);
			});
			Add<MessageDisplay>(feed, new { defaultMessagePrefab = message.GetComponent<TextContainer>() });
			Add<DontDestroy>(feed);
			var dialogCamera = Obj("DialogCamera", null, new Vector3(0, 0, -20));
			Add<Camera>(dialogCamera);
			Add<DontDestroyOnLoad>(dialogCamera);
			Add<ScreenShade>(Obj("ScreenShade"), new { DialogCamera = dialogCamera.GetComponent<Camera>() });
		}

		// An object whose renderer has that size.
		static GameObject Sized(GameObject go, float width, float height)
		{
			(go.GetComponent<Renderer>() ?? go.AddComponent<MeshRenderer>()).Size = new Vector3(width, height, 0);
			return go;
		}

		// A tk2d button that sends its click to a method of the target (or of its own object).
		static GameObject Tk2dButton(string name, Transform parent, Vector3 position, GameObject target, string method)
		{
			var button = Sized(Add<tk2dSprite>(Obj(name, parent, position)).gameObject, 1, 0.5f);
			Add<tk2dUIItem>(button, new { sendMessageTarget = target ?? button, SendMessageOnClickMethodName = method });
			return button;
		}

		// The settings dialog: its General and Support tabs (one always on), the volume slider and the help text that
		// scrolls within its bounds, the support e-mail, the device id, the version and the more-games and rate-us buttons.
		static DialogInterface LobbySettings(BackShade shade, UIDialog rateUs)
		{
			var settings = Obj("SettingsDialog", null, new Vector3(0, 0, -5));
			settings.SetActive(false);
			var frame = Sized(Add<tk2dSprite>(Obj("Frame", settings.transform)).gameObject, 10, 7);
			var dialog = Add<DialogInterface>(settings, new { shade, shadeAlpha = 0.6f, frame = frame.transform, location = "CENTER", offscreenLoc = "BOTTOM" });
			var close = Tk2dButton("Close", frame.transform, new Vector3(4.5f, 3, 0), settings, "Hide");
			Add<PopUpDialog>(settings, new { btnCancel = close.GetComponent<tk2dUIItem>() });

			var general = Obj("GeneralPage", frame.transform);
			var support = Obj("SupportPage", frame.transform);
			var tabs = Obj("Tabs", frame.transform, new Vector3(0, 2.5f, 0));
			Add<ToggleButtonGroup>(tabs, new { ToggleButtons = new List<ToggleButton>() });
			Add<ToggleButton>(Tk2dButton("General", tabs.transform, new Vector3(-1, 0, 0), null, null), new { ToggleObject = general, StartValue = true });
			Add<ToggleButton>(Tk2dButton("Support", tabs.transform, new Vector3(1, 0, 0), null, null), new { ToggleObject = support });

			var volume = Sized(Obj("Volume", general.transform, new Vector3(0, 1, 0)), 4, 0.5f);
			Add<tk2dUIItem>(volume);
			Add<Slider>(volume, new
			{
				bgInputItem = volume.GetComponent<tk2dUIItem>(),
				fill = Sized(Add<tk2dSprite>(Obj("Fill", volume.transform)).gameObject, 4, 0.5f),
				slideButton = Sized(Add<tk2dSprite>(Obj("Knob", volume.transform)).gameObject, 0.5f, 0.5f),
			});

			var help = Sized(Obj("Help", general.transform, new Vector3(0, -1.5f, 0)), 8, 3);
			Add<tk2dUIItem>(help);
			var content = Obj("Content", help.transform);
			string[] lines = { "Tap a game to play it.", "Spin to win chips.", "Level up for bigger bets.", "Collect your free chips.", "Charms boost your wins.", "Have fun!" };
			for (int i = 0; i < lines.Length; i++) Add<tk2dTextMesh>(Obj("Line" + i, content.transform, new Vector3(0, 1 - i, 0))).text = lines[i];
			Add<ScrollContentContainer>(content, new { MinY = 0f, MaxY = 3f });
			Add<ScrollComponent>(help, new
			{
				content = content.GetComponent<ScrollContentContainer>(),
				inputItem = help.GetComponent<tk2dUIItem>(),
				topMask = Add<tk2dUIMask>(Obj("TopMask", help.transform)),
				bottomMask = Add<tk2dUIMask>(Obj("BottomMask", help.transform)),
			});

			Add<EmailSupport>(Tk2dButton("Email", support.transform, new Vector3(0, 1.5f, 0), null, "StartEmail"));
			var deviceId = Obj("DeviceID", support.transform, new Vector3(0, 0.5f, 0));
			Add<tk2dTextMesh>(deviceId);
			Add<DeviceIDMediator>(deviceId);
			var version = Obj("Version", support.transform, new Vector3(0, -0.5f, 0));
			Add<tk2dTextMesh>(version);
			Add<TextContainer>(version);
			Add<VersionNumber>(version, new { formatString = "v{0}" });
			var moreGames = Tk2dButton("MoreGames", support.transform, new Vector3(-1.5f, -1.5f, 0), null, "OpenURL");
			Add<URLOpener>(moreGames, new { URL = "https://play.google.com/store/apps/developer?id=Example+Games" });
			var rate = Obj("Rate", support.transform, new Vector3(1.5f, -1.5f, 0));
			Add<Button>(rate);
			OnClick(rate, rateUs, "Present");
			return dialog;
		}

		// "Enjoying the game?": yes leads to the rate dialog, whose Rate opens the store once it is closed; no leads to
		// the feedback dialog, whose Send writes to support once it is closed.
		static UIDialog LobbyRateUs()
		{
			UIDialog Dialog(string name, params string[] buttons)
			{
				var go = Obj(name, null, new Vector3(0, 0, -10));
				go.SetActive(false);
				foreach (var b in buttons) Add<Button>(Obj(b, go.transform));
				return go.AddComponent<UIDialog>();
			}
			var rate = Dialog("RateDialog", "Rate", "Later");
			var store = Add<URLOpener>(rate.gameObject, new { URL = "market://details?id=com.example.polarslots" });
			var openStore = new OnDisableAction.DisableEvent();
			openStore.AddPersistentCall(store, "OpenURL");
			var onClose = Add<OnDisableAction>(rate.gameObject, new { Index = -1, m_OnDisable = new List<OnDisableAction.DisableEvent> { openStore } });
			OnClick(rate.transform.Find("Rate").gameObject, onClose, "SetIndex", 0);
			OnClick(rate.transform.Find("Rate").gameObject, rate, "Dismiss");
			OnClick(rate.transform.Find("Later").gameObject, rate, "Dismiss");

			var feedback = Dialog("FeedbackDialog", "Send", "Close");
			var mail = Obj("Mail", feedback.transform);
			Add<EmailSupport>(mail);
			var send = Add<MessageOnClose>(feedback.gameObject, new { Object = mail, Message = "StartEmail" });
			OnClick(feedback.transform.Find("Send").gameObject, send, "TriggerMessageOnClose");
			OnClick(feedback.transform.Find("Send").gameObject, feedback, "Dismiss");
			OnClick(feedback.transform.Find("Close").gameObject, feedback, "Dismiss");

			var enjoying = Obj("RateUsDialog", null, new Vector3(0, 0, -10));
			enjoying.SetActive(false);
			var sequence = Add<SequenceDialog>(enjoying, new { LinkedDialogs = new[] { new { dialog = rate, result = 1 }, new { dialog = feedback, result = 0 } } });
			Add<PopUpDialog>(enjoying);
			foreach (var (b, result) in new[] { ("Yes", 1), ("No", 0) })
			{
				Add<Button>(Obj(b, enjoying.transform));
				OnClick(enjoying.transform.Find(b).gameObject, sequence, "Dismiss", result);
			}
			return sequence;
		}

		// The dialog factory's system dialogs, by DialogFactory.DialogType: each a message dialog with its title (and its
		// shadow), its message and its buttons.
		static DialogInterface[] SystemDialogPrefabs() => new[]
		{
			SystemDialog("NetworkErrorDialog", "Connection lost", "Please check your network and try again.", "OK"),
			SystemDialog("DownloadErrorDialog", "Download failed", "The game could not be downloaded.", "OK"),
			SystemDialog("NewVersionDialog", "Update available", "A new version of the game is out.", "Update", "Later"),
		};

		static DialogInterface SystemDialog(string name, string title, string message, string accept, string reject = null) =>
			Prefab(name, dialog =>
			{
				dialog.SetActive(false);
				var frame = Sized(Add<tk2dSprite>(Obj("Frame", dialog.transform)).gameObject, 8, 5);
				TextContainer Label(string labelName, Vector3 position, string text)
				{
					var label = Obj(labelName, frame.transform, position);
					Add<tk2dTextMesh>(label).text = text;
					return Add<TextContainer>(label);
				}
				var shadow = Label("Shadow", new Vector3(0.05f, 1.95f, 0.1f), "");
				var titleText = Label("Title", new Vector3(0, 2, 0), title);
				Set(titleText, "dropShadow", shadow);
				var messageText = Obj("Message", frame.transform);
				Add<TextMesh>(messageText).text = message;
				Tk2dButton("Accept", frame.transform, new Vector3(-1, -1.5f, 0), dialog, "Accept");
				var acceptLabel = Label("AcceptLabel", new Vector3(-1, -1.5f, -0.1f), accept);
				if (reject != null) Tk2dButton("Reject", frame.transform, new Vector3(1, -1.5f, 0), dialog, "Reject");
				Add<MessageDialog>(dialog, new { frame = frame.transform, location = "CENTER", offscreenLoc = "TOP", TitleContainer = titleText, MessageContainer = Add<TextContainer>(messageText), ButtonLabelContainer = acceptLabel });
				Add<PopUpDialog>(dialog);
				Add<DestroyCB>(dialog);
			}).GetComponent<DialogInterface>();
	}
}

// Scene "lobby_scene", its grid: the lobby lays its tiles out on the carousel's pages (two by two; the arrows show on
// the pages' facing sides): Lucky Sevens (featured, new), Blackjack (locked below level 5), the free chips (1,000 every
// four hours), Lucky Sevens downloaded through its bundles (with its minimum bet) and more games. The downloaded game
// opens through the game loading screen, over "GameLoadingScene" while its bundles come. Also the hamburger button
// (the settings in the lobby), the lobby's camera manager, the login dialog's Later with its Facebook confirmation, and
// the rate-us check, which opens the "Enjoying the game?" prompt.
using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static void LobbyGrid()
		{
			var pages = Obj("Pages", null, new Vector3(-6, 1, 0));
			Add<DragPage>(pages, new { uiItem = Add<tk2dUIItem>(pages), pagePrefab = LobbyPagePrefab(), pageSize = 18f, easeType = GoEaseType.QuadOut });

			var lobby = Obj("Lobby");
			Add<Lobby>(lobby, new
			{
				Pages = pages.GetComponent<DragPage>(),
				Columns = 2,
				Rows = 2,
				TileSpacing = new Vector2(4f, 3f),
				Items = new List<Lobby.LobbyItem>
				{
					new Lobby.LobbyItem { prefab = SceneTilePrefab("SevensTile"), sceneName = "SevensSlot", featured = true, leftNew = true },
					new Lobby.LobbyItem { prefab = SceneTilePrefab("BlackJackTile"), sceneName = "BlackJack", variant = 1 },
					new Lobby.LobbyItem { prefab = FreeChipsTilePrefab(), awardReset = 4 * 3600, awardAmount = 1000 },
					new Lobby.LobbyItem { prefab = DownloadTilePrefab(), sceneName = "SevensSlot" },
					new Lobby.LobbyItem { prefab = Prefab("MoreGamesTile", tile => { LobbyTile(tile); Add<SpecialLobbyButton>(tile); }), sceneName = "MoreGames", url = "https://play.google.com/store/apps/developer?id=Example+Games" },
				},
			});
			Add<LobbyDisabler>(lobby, new { Target = pages, DisableOutOfLobby = true });
			Add<LobbyCameraManager>(Obj("LobbyCameraManager"));
			LobbyFacebookConfirmation(GameObject.Find("LoginDialog").GetComponent<LoginDialog>());
		}

		// The login dialog's Later asks whether to play on without Facebook: back to the dialog, or on as a guest.
		static void LobbyFacebookConfirmation(LoginDialog login)
		{
			var confirmation = Obj("FacebookConfirmation", null, false);
			Add<tk2dTextMesh>(confirmation).text = "Play without Facebook? Link it later for 20,000 chips.";
			Add<FTUEFacebookConfirmation>(confirmation, new { m_loginDialog = login });
			Tk2dButton("GoBack", confirmation.transform, new Vector3(-1, -1.5f, 0), confirmation, "GoBack");
			Tk2dButton("PlayAsGuest", confirmation.transform, new Vector3(1, -1.5f, 0), confirmation, "DefaultLogin");
			var later = Obj("Later", login.transform.Find("Frame"));
			Add<UnityEngine.UI.Button>(later);
			OnClick(later, confirmation, "SetActive", true);
		}

		// A page of the carousel, with the arrows to the pages beside it (shown once there is one).
		static GameObject LobbyPagePrefab() => Prefab("Page", page =>
		{
			foreach (var (name, x) in new[] { ("LeftButton", -1f), ("RightButton", 8f) })
				Add<DragArrow>(Add<tk2dSprite>(Obj(name, page.transform, false)).gameObject).transform.localPosition = new Vector3(x, -1.5f, 0);
		});

		// A tile's sprite, and the item a tap goes through.
		static void LobbyTile(GameObject tile)
		{
			Sized(Add<tk2dSprite>(tile).gameObject, 3.5f, 2.5f);
			Add<tk2dUIItem>(tile);
		}

		// A game's tile: its featured banner, its new banners on either side, and the lock with its level.
		static GameObject SceneTilePrefab(string name) => Prefab(name, tile =>
		{
			LobbyTile(tile);
			var locked = Obj("Locked", tile.transform, false);
			var level = Obj("Level", locked.transform);
			Add<tk2dTextMesh>(level);
			Add<SceneLobbyButton>(tile, new
			{
				FeaturedBanner = Obj("Featured", tile.transform, false),
				LockedSprite = locked,
				LockedLevel = Add<TextContainer>(level),
				goLeftNew = Obj("LeftNew", tile.transform, false),
				goRightNew = Obj("RightNew", tile.transform, false),
			});
		});

		// The free chips: the countdown, the sparkles and the collect button once they are ready, the coins flying.
		static GameObject FreeChipsTilePrefab() => Prefab("FreeChipsTile", tile =>
		{
			LobbyTile(tile);
			var collect = Obj("Collect", tile.transform, false);
			Add<tk2dUIItem>(collect, new { sendMessageTarget = tile, SendMessageOnClickMethodName = "GrantFreeChips" });
			Add<AwardButton>(tile, new
			{
				m_CountdownText = Add<tk2dTextMesh>(Obj("Countdown", tile.transform)),
				m_CollectButton = collect,
				m_FreeChipSound = Clip("FreeChips", 1f),
				m_FreeChipsReadySound = Clip("FreeChipsReady", 1f),
				readySprite = "freechips_ready",
				notReadySprite = "freechips_wait",
				sparkles = Obj("Sparkles", tile.transform, false),
				collectCoins1 = Add<ParticleSystem>(Obj("Coins1", tile.transform)),
				collectCoins2 = Add<ParticleSystem>(Obj("Coins2", tile.transform)),
				collectCoins3 = Add<ParticleSystem>(Obj("Coins3", tile.transform)),
			});
		});

		// A slot that comes in asset bundles: its minimum bet, and the loading screen a tap opens.
		static GameObject DownloadTilePrefab() => Prefab("DownloadTile", tile =>
		{
			LobbyTile(tile);
			var minBet = Obj("MinBet", tile.transform, new Vector3(0, -1, 0));
			Add<SlotDownloadMinMaxBetMediator>(minBet, new { betAmtText = Add<TMPro.TextMeshPro>(minBet) });
			Add<SlotDownloadButton>(tile, new { GameLoadingScreenPrefab = GameLoadingScreenPrefab() });
		});

		// The loading screen of a downloaded game: the download's progress, and the button that goes back.
		static GameObject GameLoadingScreenPrefab() => Prefab("GameLoadingScreen", screen =>
		{
			Add<tk2dTextMesh>(Obj("Label", screen.transform)).text = "Downloading...";
			Add<tk2dUIProgressBar>(Obj("ProgressBar", screen.transform, new Vector3(0, -1, 0)));
			var close = Obj("Close", screen.transform, false);
			Add<tk2dUIItem>(close, new { sendMessageTarget = screen, SendMessageOnClickMethodName = "OnCloseButtonClicked" });
			Add<GameLoadingScreen>(screen, new { CloseButton = close });
		});

		// Scene "GameLoadingScene": what shows behind the game loading screen while a game's bundles download.
		static void GameLoadingScene()
		{
			var camera = Obj("Main Camera", null, new Vector3(0, 0, -10));
			camera.tag = "MainCamera";
			Add<Camera>(camera);
			Add<tk2dSprite>(Obj("Background", null, new Vector3(0, 0, 10)));
		}

		// The hamburger button in the top left corner: the settings icon in the lobby, where a press opens the settings;
		// elsewhere the dropdown.
		static void LobbyHamburger(DialogInterface settings)
		{
			var hamburger = Obj("Hamburger");
			Add<ScreenAnchor>(hamburger, new { MyX = 0f, MyY = 1f, ScreenX = 0f, ScreenY = 1f });
			var button = Sized(Add<tk2dSprite>(Obj("Button", hamburger.transform)).gameObject, 1, 1);
			Add<tk2dUIItem>(button, new { sendMessageTarget = button, SendMessageOnClickMethodName = "PressAction" });
			Add<HamburgerButtonAdjuster>(button, new { SlotHeight = -0.5f });
			Add<DropdownButtonController>(button, new
			{
				SettingIcon = Obj("SettingIcon", button.transform),
				DropdownIcon = Obj("DropdownIcon", button.transform, false),
				DropDown = Obj("DropDown", button.transform, false),
				SettingsDialog = settings,
			});
		}

		// The rate-us check, which opens the "Enjoying the game?" prompt; the prompt's Never stops it for good.
		static void LobbyRateUsCheck(UIDialog prompt)
		{
			var check = Add<RateUsPrompt>(Obj("RateUsCheck"), new { Prompt = prompt });
			var never = Obj("Never", prompt.transform);
			Add<UnityEngine.UI.Button>(never);
			OnClick(never, check, "DontShowAgain");
			OnClick(never, prompt, "Dismiss");
		}
	}
}

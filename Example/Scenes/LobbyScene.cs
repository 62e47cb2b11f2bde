// Scene "lobby_scene" (Lobby.SCENE_NAME): the casino's lobby, one small builder per part: the camera and persistent
// objects, the HUD with the level and the XP bar, the player's profile with the Facebook link, the login dialog.
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static void LobbyScene()
		{
			var camera = Obj("Main Camera", null, new Vector3(0, 0, -10));
			camera.tag = "MainCamera";
			Add<Camera>(camera);
			InitPersistentObjects();

			var hud = Obj("HUD");
			LobbyLevel(hud.transform);
			LobbyExpBar(hud.transform);
			LobbyProfile();
			LobbyLoginDialog();
			LobbyWidgets(hud.transform);
			LobbyGrid();
		}

		static void LobbyLevel(Transform hud)
		{
			var level = Obj("Level", hud);
			Add<tk2dTextMesh>(level);
			Add<TextContainer>(level);
			Add<LevelDisplayMediator>(level);
		}

		// The XP bar: its fill, the level, the particles at the fill's end, "MaxLevel" in the bar, and the level-up text.
		static void LobbyExpBar(Transform hud)
		{
			var expBar = Obj("ExpBar", hud);
			var bar = Add<tk2dClippedSprite>(Obj("Bar", expBar.transform));
			var fillBar = Add<tk2dClippedSprite>(Obj("FillBar", expBar.transform));
			var levelText = Obj("LevelText", expBar.transform);
			Add<tk2dTextMesh>(levelText);
			var particles = Obj("Particles", expBar.transform);
			var maxLevel = Add<TMPro.TextMeshPro>(Obj("MaxLevel", expBar.transform));
			var levelUpText = Prefab("LevelUpText", text => Add<tk2dTextMesh>(text).text = "LEVEL UP!");
			Add<ExpBar>(expBar, new { bar, fillBar, levelText = Add<TextContainer>(levelText), Easing = GoEaseType.QuadOut, particles, InBarTextField = maxLevel, LevelUpTextPrefab = levelUpText });
		}

		// The profile: the button that links the player's Facebook account, and the picture that follows the login.
		static void LobbyProfile()
		{
			var profile = Obj("Profile");
			var facebook = Obj("FacebookButton", profile.transform);
			Add<ProfileFacebookLogin>(facebook);
			Add<tk2dUIItem>(facebook, new { sendMessageTarget = facebook, SendMessageOnClickMethodName = "OnClick" });
			var avatar = Obj("Avatar", profile.transform);
			Add<tk2dSprite>(avatar, new { m_SpriteName = "avatar_guest" });
			Add<FacebookProfileImage>(avatar);
		}

		// The login dialog: play on as a guest, signed in with this device.
		static void LobbyLoginDialog()
		{
			var dialog = Obj("LoginDialog");
			var frame = Obj("Frame", dialog.transform);
			var login = Add<LoginDialog>(dialog, new { frame = frame.transform });
			var guest = Obj("GuestButton", frame.transform);
			Add<Button>(guest);
			OnClick(guest, login, "DefaultLogin");
		}
	}
}

// Scene "MainMenu": the balance, the free starting chips, the play button, the settings toggle and the menu music.
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static void MainMenu()
		{
			var menu = Obj("MainMenu");
			Add<CrossLevelGameobject>(menu);
			Add<PlayMusic>(menu);
			Add<BalanceLabel>(Obj("Balance", menu.transform));

			var freeChips = Obj("FreeChips", menu.transform);
			var amount = Add<TMPro.TextMeshProUGUI>(Obj("Amount", freeChips.transform));
			// The Amount text created just above becomes the free-chips component's
			// _FreeChipsAmount field; the collect button calls AwardFreeChips on that component
			// with the argument 0.
			var award = Add<FreeChips>(freeChips, new { _FreeChipsAmount = amount });
			var collect = Obj("CollectButton", freeChips.transform);
			Add<Button>(collect);
			OnClick(collect, award, "AwardFreeChips", 0);

			var play = Obj("PlayButton", menu.transform);
			Add<Button>(play);
			OnClick(play, StandaloneLevelController.Instance, "LoadGameScene");

			var toggle = Obj("NotificationsToggle", menu.transform);
			// The toggle's state is kept in the player pref named here, and its On and Off
			// children are created under the toggle itself.
			Add<PlayerprefsBoolToggle>(toggle, new { PrefName = "localnotifications_enabled", OnObject = Obj("On", toggle.transform), OffObject = Obj("Off", toggle.transform) });
			// Clicks send the message OnToggle to the toggle's own object, which holds the
			// PlayerprefsBoolToggle added above.
			Add<tk2dUIItem>(toggle, new { sendMessageTarget = toggle, SendMessageOnClickMethodName = "OnToggle" });
			Add<VersionTMPUGUI>(Obj("Version", menu.transform));
			WheelSpinLobby(menu);
			// The balance HUD is built as its own root object, outside the menu's hierarchy.
			BalanceHud();
		}
	}
}

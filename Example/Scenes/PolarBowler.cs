// Scene "PolarBowler", the slot game: its camera, the orientation helpers and the paytable pages.
using UnityEngine;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static void PolarBowler()
		{
			var camera = Obj("Main Camera", null, new Vector3(0, 0, -10));
			camera.tag = "MainCamera";
			Add<Camera>(camera);

			var hud = Obj("HUD");
			Add<OrientationScaler>(hud, new { PortraitScale = 0.75f, LandScapeScale = 1f });
			var logo = Obj("Logo", hud.transform, new Vector3(0, 4, 0));
			Add<OrientationTranslator>(logo, new { PortraitOffset = new Vector3(0, 2, 0), LandscapeOffset = new Vector3(0, 0.5f, 0) });
			var sidebar = Obj("Sidebar", hud.transform);
			Add<OrientationDisabler>(Obj("SidebarSwitch", hud.transform), new { target = sidebar, allowedOrientation = "DISABLED_IN_PORTRAIT" });

			var paytable = Obj("Paytable");
			var pages = new GameObject[3];
			for (int i = 0; i < pages.Length; i++) pages[i] = Obj("Page" + (i + 1), paytable.transform);
			Add<PageCycler>(paytable, new { pages });
		}
	}
}

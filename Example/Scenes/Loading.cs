// Scene "Loading": the loading screen the level controller shows while it loads or unloads a scene.
using UnityEngine;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static void Loading()
		{
			var screen = Obj("LoadingScreen");
			Add<CrossLevelGameobject>(screen, new { StateToSwitch = false });
			Add<TMPro.TextMeshProUGUI>(Obj("Label", screen.transform)).text = "Loading...";
		}
	}
}

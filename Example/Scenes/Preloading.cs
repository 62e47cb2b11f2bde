// Scene "preloading_scene", where the casino starts: it makes the PersistentDataManager, keeps its loading screen with
// the progress bar over the next scene for a moment, and loads "loading_scene".
using UnityEngine;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static void Preloading()
		{
			var screen = Obj("PreLobbyLoadingScreen");
			Add<AutoDestroy>(screen, new { DestroyTime = 1f });
			Add<tk2dTextMesh>(Obj("Label", screen.transform)).text = "Loading...";
			var bar = Add<tk2dUIProgressBar>(Obj("ProgressBar", screen.transform));

			Add<PreloadingScene>(Obj("PreloadingScene"), new { ProgressBar = bar, persistentDataManagerPrefab = PersistentDataManagerPrefab(), PreLobbyLoadingScreen = screen });
		}
	}
}

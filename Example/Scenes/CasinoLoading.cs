// Scene "loading_scene": makes the persistent objects and holds their loading screen until the player's data is
// ready, then goes on to the lobby.
using UnityEngine;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static void CasinoLoading()
		{
			InitPersistentObjects();
			CasinoOverlays();
			Add<LoadingScene>(Obj("LoadingScene"), new { ServerWaitSeconds = 10f });
			DailySpin();
			Tutorial();
		}
	}
}

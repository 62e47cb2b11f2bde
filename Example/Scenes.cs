// The build's scene list: each scene the game loads, by name, in build-index order, with its builder, and the
// Resources the game loads by path.
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		public static string First => "Init";

		public static void Register()
		{
			Engine.RegisterScene("Init", Init);
			Engine.RegisterScene("Loading", Loading);
			Engine.RegisterScene("MainMenu", MainMenu);
			Engine.RegisterScene("PolarBowler", PolarBowler);
			Engine.RegisterScene("PolarBowlerBonusGame", () => { });
			Engine.AddResource("LocalBackend", LocalBackendPrefab());
		}
	}
}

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
			Engine.RegisterScene("PolarBowlerBonusGame", PolarBowlerBonusGame);
			Engine.RegisterScene("BlackJack", BlackJack);
			Engine.RegisterScene(PreloadingScene.SCENE_NAME, Preloading);
			Engine.RegisterScene(LoadingScene.SCENE_NAME, CasinoLoading);
			Engine.RegisterScene(Lobby.SCENE_NAME, LobbyScene);
			Engine.RegisterScene("SevensSlot", SevensSlot);
			Engine.RegisterScene(GameLoadingScreen.SCENE_NAME, GameLoadingScene);
			Engine.AddResource("LocalBackend", LocalBackendPrefab());
			// Script execution order (Project Settings): the reels, paylines and spin button are set up before the
			// slot that sorts and drives them, and the slot before the default scripts that read it.
			foreach (var early in new[] { typeof(CallaZa.ReelBehavior), typeof(CallaZa.PayLineAnimator), typeof(CallaZa.AutoSpinButton) })
				Engine.ExecutionOrder[early] = -100;
			Engine.ExecutionOrder[typeof(CallaZa.SlotBehavior)] = -50;
		}
	}
}

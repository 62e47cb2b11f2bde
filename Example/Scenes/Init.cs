// Scene "Init", where the standalone game starts: the level controller with the rules, scene flow and chip effect,
// the sound and music players; and the backend's "LocalBackend" prefab, which the backend instantiates from Resources.
using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static void Init()
		{
			var camera = Obj("Main Camera", null, new Vector3(0, 0, -10));
			camera.tag = "MainCamera";
			Add<Camera>(camera);

			var controller = Obj("StandaloneLevelController");
			var chipPath = new List<Transform>();
			var menuChipPath = new List<Transform>();
			for (int i = 0; i < 3; i++)
			{
				chipPath.Add(Obj("ChipPoint" + i, controller.transform, new Vector3(-2 + 2 * i, 3 + i, 0)).transform);
				menuChipPath.Add(Obj("MenuChipPoint" + i, controller.transform, new Vector3(-1 + i, 2 + i, 0)).transform);
			}
			Add<StandaloneLevelController>(controller, new { LoadingSceneIndex = 1, MainMenuSceneIndex = 2, GameplaySceneIndex = 3, BonusGameSceneIndex = 4 });
			Add<StandAloneGameobjectsController>(controller);
			Add<StandaloneChipsFXController>(controller, new { ChipPrefab = ChipPrefab(), ChipControlPoints = chipPath, ChipControlPointsMainMenu = menuChipPath, ChipPrefabPositionFuzz = 0.25f });
			Add<StandaloneBonusgameController>(controller);
			Add<StandaloneRulesController>(controller, new { rulesDataName = "standalone-rules" });

			Add<SFXPlayer>(Obj("SFXPlayer"));
			var music = Obj("MusicPlayer");
			var playlist = Add<MusicPlayList>(Obj("MenuPlayList", music.transform), new { Clips = new List<AudioClip> { Clip("MenuTheme", 90f), Clip("MenuThemeLoop", 60f) }, LoopIndex = 1 });
			Add<MusicPlayer>(music, new { PlayLists = new List<MusicPlayList> { playlist } });
		}

		// A chip that flies to the balance, then plays its outro and is gone.
		static GameObject ChipPrefab() => Prefab("Chip", chip =>
		{
			var animator = Add<Animator>(chip);
			animator.AddState("Fly", 1f).loop = true;
			animator.AddState("Outro", 0.25f, null, ScriptableObject.CreateInstance<DestroyOnFinish>());
			animator.AddParameter("StartOutro", AnimatorControllerParameterType.Trigger);
			animator.AddState("Any").transitions["StartOutro"] = "Outro";
		});

		static GameObject LocalBackendPrefab() => Prefab("LocalBackend", backend =>
		{
			backend.tag = "Backend";
			Add<PlayerDataController>(backend);
			AdsManager(backend);
		});
	}
}

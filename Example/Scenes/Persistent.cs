// The casino's persistent objects, as the prefabs hold them: the PersistentDataManager prefab (player data, sign-in,
// charms and boosts) and the PersistentObjects prefab (scene loading screen, the store dialog, purchases, the dialog
// factory, the sound effects player); and InitPersistentObjects, which each casino scene after the preloading scene
// carries so that it can be started on its own.
using UnityEngine;
using static Example.Build;

namespace Example
{
	public static partial class Scenes
	{
		static GameObject PersistentDataManagerPrefab() => Prefab("PersistentDataManager", manager =>
		{
			Add<PersistentDataManager>(manager);
			Add<LoginManager>(manager, new { ApplicationID = "polarslots", RetrySeconds = 30f });
			Add<CharmManager>(manager);
			Add<BoostManager>(manager);
		});

		static GameObject PersistentObjectsPrefab() => Prefab("PersistentObjects", objects =>
		{
			var store = Obj("IAPDialog", objects.transform, false);
			var iapDialog = Add<IAPDialog>(store, new { frame = store.transform });
			Add<PersistentObjects>(objects, new { SceneLoadingScreenPrefab = SceneLoadingScreenPrefab(), iapDialog });
			Add<DialogFactory>(objects, new { dialogPrefabs = SystemDialogPrefabs() });
			Add<StoreDialog>(objects);
			PersistentStore(objects, iapDialog);
			PersistentRateUs(objects);
			Add<SFXPlayer>(Obj("SFXPlayer", objects.transform));
		});

		// The loading screen shown over a scene until its conditions are met.
		static GameObject SceneLoadingScreenPrefab() => Prefab("SceneLoadingScreen", screen =>
		{
			Add<LoadingScreen>(screen);
			Add<tk2dTextMesh>(Obj("Label", screen.transform)).text = "Loading...";
		});

		static void InitPersistentObjects() =>
			Add<InitPersistentObjects>(Obj("InitPersistentObjects"), new { persistentDataManagerPrefab = PersistentDataManagerPrefab(), persistentObjectsPrefab = PersistentObjectsPrefab() });
	}
}

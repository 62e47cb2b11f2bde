using UnityEngine;

// The lobby tile of a slot that comes in asset bundles: a tap hands the game to a new loading screen, which downloads
// the bundles and opens the game.
[RequireComponent(typeof(tk2dSprite))]
public class SlotDownloadButton : LobbyGridButton {

    [SerializeField] GameLoadingScreen GameLoadingScreenPrefab;

    public string sceneName { get; set; }

    protected override bool OnUp() {
        if (!base.OnUp()) {
            return false;
        }

        GameLoadingScreen loadingScreen = Instantiate(GameLoadingScreenPrefab) as GameLoadingScreen;
        loadingScreen.BeginLoadingGame(GameData.GetGameData(sceneName));
        return true;
    }
}

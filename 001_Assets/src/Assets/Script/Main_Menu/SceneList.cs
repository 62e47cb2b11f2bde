/// <summary>
/// Lists the scene names that may be loaded, with lookups by exact, case-sensitive match.
/// </summary>
public static class SceneList {
	// For Loading safety, all scenes be on this list
	public static readonly string[] sceneList = {
		"Init",
		"Loading",
		"MainMenu",
		"PolarBowler",
		"PolarBowlerBonusGame",
		"preloading_scene",
		"loading_scene",
		"lobby_scene",
		"GameLoadingScene",
		"SevensSlot",
		"BlackJack"
	};
	
	/// <summary>
	/// A linear scan; a null name matches no entry and gives false.
	/// </summary>
	public static bool IsSceneValid( string sceneName ) {
		for( int i = 0; i < sceneList.Length; ++i ) {
			if( sceneName == sceneList[i] ) {
				return true;
			}
		}
		
		return false;
	}
}

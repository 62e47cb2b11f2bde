using System;

public class Lobby
{
	public static readonly string SCENE_NAME = "lobby_scene";

	// A tile of the lobby; the free-chips tile awards awardAmount chips every awardReset seconds.
	[Serializable]
	public class LobbyItem
	{
		public long awardReset;
		public long awardAmount;
	}
}

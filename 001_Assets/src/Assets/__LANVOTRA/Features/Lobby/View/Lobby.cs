using System;
using System.Collections.Generic;
using UnityEngine;

// The lobby: reads the level bundle config and lays its tiles out on the pages of the carousel, row by row, handing
// each tile its game or its award.
public class Lobby : MonoBehaviour
{
	public static readonly string SCENE_NAME = "lobby_scene";

	// A tile of the lobby, made from its prefab: the game it opens (its scene, variant and link) with its banners; the
	// free-chips tile awards awardAmount chips every awardReset seconds.
	[Serializable]
	public class LobbyItem
	{
		public GameObject prefab;
		public string sceneName;
		public int variant;
		public string url;
		public bool featured;
		public bool leftNew;
		public bool rightNew;
		public long awardReset;
		public long awardAmount;
	}

	[SerializeField] private DragPage Pages;
	[SerializeField] private int Columns = 3;
	[SerializeField] private int Rows = 2;
	[SerializeField] private Vector2 TileSpacing = new Vector2(3f, 3f);
	[SerializeField] private List<LobbyItem> Items = new List<LobbyItem>();

	void Start()
	{
		BundleDefinitionManager.Init();

		int tilesPerPage = Columns * Rows;
		for (int i = 0; i < Items.Count; i++)
		{
			LobbyItem item = Items[i];
			int place = i % tilesPerPage;
			GameObject tile = Instantiate(item.prefab) as GameObject;
			tile.transform.SetParent(Pages.GetPage(i / tilesPerPage).transform, false);
			tile.transform.localPosition = new Vector3((place % Columns) * TileSpacing.x, -(place / Columns) * TileSpacing.y, 0f);

			SceneLobbyButton sceneButton = tile.GetComponent<SceneLobbyButton>();
			if (sceneButton != null)
			{
				sceneButton.sceneName = item.sceneName;
				sceneButton.variant = item.variant;
				sceneButton.Featured = item.featured;
				sceneButton.LeftNew = item.leftNew;
				sceneButton.RightNew = item.rightNew;
			}

			SlotDownloadButton downloadButton = tile.GetComponent<SlotDownloadButton>();
			if (downloadButton != null)
			{
				downloadButton.sceneName = item.sceneName;
			}

			foreach (SlotDownloadMinMaxBetMediator minBet in tile.GetComponentsInChildren<SlotDownloadMinMaxBetMediator>())
			{
				minBet.GameName = item.sceneName;
			}

			SpecialLobbyButton specialButton = tile.GetComponent<SpecialLobbyButton>();
			if (specialButton != null)
			{
				specialButton.gamelocation = item.sceneName;
				specialButton.url = item.url;
			}

			AwardButton awardButton = tile.GetComponent<AwardButton>();
			if (awardButton != null)
			{
				awardButton.Init(item);
			}
		}
	}
}

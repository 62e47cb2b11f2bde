/*
 * Keeps a name-keyed table of game settings filled from a remote config and answers lookups and
 * scene-type questions from it. Awake requests the config; when it arrives, the table is cleared
 * and refilled from its SlotGames and TableGames sections, each entry wrapped as a slot or table
 * game object. Until that callback runs the table is empty, so GameDataLoaded reports false and
 * GetGameData returns null.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class GameData : GenericSingletonMonoBehaviour<GameData> 
{
	private Dictionary<string, GameDataObject> m_dGameDataObjects;

	/// <summary>
	/// Created lazily so the static helpers never meet a null table, even before any config has
	/// arrived.
	/// </summary>
	private Dictionary<string, GameDataObject> GameDataObjects
	{
		get
		{
			if (this.m_dGameDataObjects == null)
			{
				this.m_dGameDataObjects = new Dictionary<string, GameDataObject>();
			}
			
			return this.m_dGameDataObjects;
		}
	}	

	public static bool GameDataLoaded()
	{
		return Instance.GameDataObjects.Count > 0;
	}
	
	public static GameDataObject GetGameData(string gameName)
	{
		if (Instance.GameDataObjects.ContainsKey(gameName))
		{
			return Instance.GameDataObjects[gameName];
		}
		return null;
	}

	protected override void Awake()
	{
		base.Awake();
		ConfigReader.GetConfig("sc-gameDataConfig", OnGameDataConfigReceived);
	}

	private void OnGameDataConfigReceived(string config)
	{
		// A null config leaves any previously loaded entries in place.
		if (config == null)
		{
			return;
		}

		this.GameDataObjects.Clear();
		
		Dictionary<string, object> gameData = Json.Deserialize(config) as Dictionary<string, object>;
		if (gameData.ContainsKey("SlotGames"))
		{
			AddSlotGames(gameData["SlotGames"] as Dictionary<string, object>);
		}
		if (gameData.ContainsKey("TableGames"))
		{
			AddTableGames(gameData["TableGames"] as Dictionary<string, object>);
		}
	}
	
	private void AddSlotGames(Dictionary<string, object> slotData)
	{
		if (slotData != null)
		{
			foreach (var pair in slotData)
			{
				// Dictionary.Add throws on a repeated key, so a game name must be unique across
				// both sections.
				this.GameDataObjects.Add(pair.Key, new SlotDataObject(pair.Value as Dictionary<string, object>));
			}
		}
	}
	
	private void AddTableGames(Dictionary<string, object> gameData)
	{
		if (gameData != null)
		{
			foreach (var pair in gameData)
			{
				this.GameDataObjects.Add(pair.Key, new TableGameDataObject(pair.Value as Dictionary<string, object>));
			}
		}
	}

	public static bool IsTableGameScene(string sceneName)
	{
		if (Instance.GameDataObjects != null)
		{
			foreach (var pair in Instance.GameDataObjects)
			{
				// The first entry with a matching scene decides the answer; later entries are not
				// examined.
				if (pair.Value.sceneName == sceneName)
				{
					return pair.Value is TableGameDataObject;
				}
			}
		}
		return false;
	}
	
	public static bool IsSlotGameScene(string sceneName)
	{
		if (Instance.GameDataObjects != null)
		{
			foreach (var pair in Instance.GameDataObjects)
			{
				if (pair.Value.sceneName == sceneName)
				{
					return pair.Value is SlotDataObject;
				}
			}
		}
		return false;
	}
}

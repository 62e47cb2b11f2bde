using System.Collections;
using UnityEngine;

/// <summary>
/// The loading scene holds the scene loading screen until the player's data is ready (from the server when signed in,
/// waiting at most ServerWaitSeconds), then goes on to the lobby.
/// </summary>
public class LoadingScene : MonoBehaviour
{
	public static readonly string SCENE_NAME = "loading_scene";

	[SerializeField]
	private float ServerWaitSeconds = 10f;

	private LoadingScreen m_loadingScreen;

	void Start()
	{
		m_loadingScreen = PersistentObjects.GetSceneLoadingScreen();
		m_loadingScreen.OnComplete += EnterLobby;
		m_loadingScreen.Activate(1);
		StartCoroutine(WaitForPlayerData());
	}

	IEnumerator WaitForPlayerData()
	{
		float giveUpTime = Time.time + ServerWaitSeconds;
		while (!PersistentDataManager.UpdatedFromServer() && Time.time < giveUpTime)
		{
			yield return null;
		}
		m_loadingScreen.ConditionCompleted();
	}

	void EnterLobby()
	{
		m_loadingScreen.OnComplete -= EnterLobby;
		PersistentObjects.LoadLevel(Lobby.SCENE_NAME);
	}
}

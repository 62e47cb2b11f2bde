/*
 * As the first scene, this ensures a PersistentDataManager exists, then starts one asynchronous
 * load of the loading scene. Each frame it pushes that load's progress into the shared
 * LoadingProgressBarData, whose combined value drives the bar.
 */
using UnityEngine;

public class PreloadingScene : MonoBehaviour
{
	[SerializeField]
	private tk2dUIProgressBar ProgressBar;

	[SerializeField]
	private GameObject persistentDataManagerPrefab;
	[SerializeField]
	private GameObject PreLobbyLoadingScreen;

	public static readonly string SCENE_NAME = "preloading_scene";
	private AsyncOperation m_asyncOpForLoadingLevel;

	void Awake()
	{
		DebugTimingTracker.AddTime("PreloadingScene.Awake()");

		// The manager is instantiated only when none exists yet, and the pre-lobby screen is kept
		// across the scene change with it.
		if (PersistentDataManager.Instance == null && persistentDataManagerPrefab != null)
		{
			GameObject.Instantiate(persistentDataManagerPrefab);
			GameObject.DontDestroyOnLoad(PreLobbyLoadingScreen);
		}
	}
	void Start()
	{
		ProgressBar.Value = 0;
	}
	void Update()
	{
		if(!Application.isLoadingLevel)
		{
			//Only try to start the load once
			if(m_asyncOpForLoadingLevel == null)
			{
				m_asyncOpForLoadingLevel = Application.LoadLevelAsync(LoadingScene.SCENE_NAME);
				DebugTimingTracker.AddTime("PreloadingScene.Update() - Begin Loading loading_scene");
			}
		}

		
		if(m_asyncOpForLoadingLevel != null)
		{
			LoadingProgressBarData.LoadingSceneProgress = m_asyncOpForLoadingLevel.progress;
		}
	
		if (ProgressBar != null)
		{
			//Set the progress bar to the max progress from all dependant scenes
			ProgressBar.Value = LoadingProgressBarData.GetProgress();
		}
	}
}

/*
 * Moves the player from the current scene into a game scene, showing download progress when the
 * game's bundles are not yet cached. BeginLoadingGame keeps this object alive across loads,
 * records the prior scene, then loads the game at once or switches to the loading scene and starts
 * caching, after which Update polls until the bundles are cached. m_bGameLoadingComplete, set just
 * before the final load or on close, stops that polling and lets OnLevelWasLoaded destroy this
 * object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoadingScreen : MonoBehaviour 
{
    public static readonly string SCENE_NAME = "GameLoadingScene";

    private LevelDefinition levelDef;
 
    private tk2dUIProgressBar progressBar;
 
    [SerializeField] private GameObject CloseButton;

    private GameDataObject Data;
    private string PriorSceneName;

    private bool m_bGameLoadingComplete = false;

    public void BeginLoadingGame(GameDataObject data)
    {
        DontDestroyOnLoad(gameObject);
        if (CloseButton != null)
        {
            CloseButton.SetActive(true);
        }

        PriorSceneName = SceneManager.GetActiveScene().name;

        Data = data;

        try
        {
            levelDef = BundleDefinitionManager.getSlotDefinition(Data.sceneName);
            GetProgressBar();

            if (levelDef != null)
            {
                if (levelDef.AllBundlesCached)
                {
                    LoadGameLevel();
                }
                else
                {
                    // The flag stays false, so this object survives the switch to the loading
                    // scene and Update keeps polling.
                    PersistentObjects.LoadLevel(SCENE_NAME);
                    levelDef.CacheSlot();
                }
            }
            else
            {
                // With no level definition the scene is loaded by name; setting the flag first
                // makes OnLevelWasLoaded destroy this object when it arrives.
                m_bGameLoadingComplete = true;
                PersistentObjects.LoadLevel(Data.sceneName);
            }
        }
        catch (System.Exception)
        {
            // A null Data throws at Data.sceneName and lands here; the ternary keeps the log
            // itself from throwing.
            Debug.LogErrorFormat("GameLoadingScreen failed to load game:\nData: {0}\nName: {1}", Data, Data == null ? "NULL" : Data.sceneName);
            Destroy(gameObject);
        }
    }
 
    private void Update()
    {
        if (progressBar != null && levelDef != null && !m_bGameLoadingComplete)
        {
            if (levelDef.downloading)
            {
                progressBar.Value = levelDef.GetProgress();
            }
            else if (levelDef.AllBundlesCached)
            {
                LoadGameLevel();
            }
            else
            {
                //	IF WE ARE NOT DOWNLOADING AND THE LEVEL IS NOT CACHED, TRY CACHING AGAIN
                levelDef.CacheSlot();
            }
        }
    }
 
    public void OnCloseButtonClicked()
    {
        if (PriorSceneName != null)
        {
            PersistentObjects.LoadLevel(PriorSceneName);
        }
        else
        {
            PersistentObjects.LoadLevel(Lobby.SCENE_NAME);
        }
 
        m_bGameLoadingComplete = true;
    }
 
    private void GetProgressBar()
    {
        progressBar = gameObject.GetComponentInChildren<tk2dUIProgressBar>();
    }

	void OnLevelWasLoaded()
	{
        // Arriving at the lobby also destroys this object, whatever the flag says.
        if (m_bGameLoadingComplete || SceneManager.GetActiveScene().name == Lobby.SCENE_NAME)
        {
            Destroy(gameObject);
        }
	}

	private void LoadGameLevel()
	{
        m_bGameLoadingComplete = true;

        if(Data is TableGameDataObject && Data.sceneName == "BlackJack")
        {
            PersistentObjects.LoadLevel(Data.sceneName);
        }
        else
        {
            levelDef.LoadScene();
        }
	}
}

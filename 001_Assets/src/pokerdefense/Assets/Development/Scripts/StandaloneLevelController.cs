/*
 * Acts as a persistent singleton that gathers the sibling controllers on its GameObject and loads
 * or unloads scenes additively behind a loading scene. In Awake it sets Instance and subscribes to
 * the rules-fetched event; a successful fetch loads the main menu, but only from build index 0.
 * LoadScene and UnloadScene report through onProgressEvent: -1 at the start, then the async
 * progress, then 1. They also switch the registered cross-scene objects of each scene index
 * through StandAloneGameobjectsController. The remaining public methods forward calls to the chips
 * and object controllers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Holoville.HOTween;

public delegate void onProgressLevel(float inprogress);

public class StandaloneLevelController : MonoBehaviour
{
    [SerializeField]
    protected int LoadingSceneIndex;
    [SerializeField]
    protected int MainMenuSceneIndex;
    [SerializeField]
    protected int GameplaySceneIndex;
    [SerializeField]
    protected int BonusGameSceneIndex;
    [SerializeField]
    protected StandAloneGameobjectsController StandAloneGameobjectsController;
    [SerializeField]
    public StandaloneChipsFXController StandaloneChipsFXController;

    /// <summary>
    /// These fields are reassigned in Awake from components on the same GameObject, replacing any
    /// inspector value.
    /// </summary>
    public StandaloneBonusgameController StandaloneBonusgameController;
    public StandaloneRulesController StandaloneRulecController;

    protected Scene LoadingScene;
    protected Scene MainMenuScene;
    protected Scene GameplayScene;

    /// <summary>
    /// Set in Awake, so other scripts can use it only once this object has awoken.
    /// </summary>
    public static StandaloneLevelController Instance;

    [SerializeField]
    protected float WaitingTimeBetweenTransitions = 0.75f;


    private void Awake()
    {
        Application.targetFrameRate = 30;

        // Keeps this object and its sibling controllers alive across scene loads.
        DontDestroyOnLoad(gameObject);
        Instance = this;
        StandAloneGameobjectsController = GetComponent<StandAloneGameobjectsController>();
        StandaloneChipsFXController = GetComponent<StandaloneChipsFXController>();
        StandaloneBonusgameController = GetComponent<StandaloneBonusgameController>();
        StandaloneRulecController = GetComponent<StandaloneRulesController>();

        // The main menu is loaded from this event, not from Start.
        StandaloneRulecController.onRulesFetchedEvent += StandaloneRulecController_onRulesFetchedEvent;

        HOTween.Init(true);

        BackendFactory.GetBackendInstance();

        AnalyticsController.instance.StartSession();
    }

    private void StandaloneRulecController_onRulesFetchedEvent(bool result)
    {
        if (result == true)
        {
            // A failed fetch leaves the current scene unchanged.
            LoadGameMenu();
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Receives -1 when a transition starts, progress values while it runs, and 1 when loading or
    /// unloading ends.
    /// </summary>
    public event onProgressLevel onProgressEvent;

    public int GetGameplaySceneIndex()
    {
        return GameplaySceneIndex;
    }
    public int GetMenuSceneIndex()
    {
        return MainMenuSceneIndex;
    }
    public int GetBonusGameSceneIndex()
    {
        return BonusGameSceneIndex;
    }


    public void LoadGameMenu()
    {
        // Runs only while build index 0 is active, so a later rules event does not load the menu a
        // second time.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            StartCoroutine(LoadScene(MainMenuSceneIndex));
        }
    }

    public void LoadGameScene()
    {
        StartCoroutine(LoadScene(GameplaySceneIndex));
        // The menu objects are switched at once, while the load coroutine is still running through
        // its waits.
        ChangeStateForRegisteredGameobjects(MainMenuSceneIndex, false);
    }

    public void UnloadGameScene()
    {
        StartCoroutine(UnloadScene(GameplaySceneIndex));
        ChangeStateForRegisteredGameobjects(MainMenuSceneIndex, true);
    }

    public void LoadBonusScene()
    {
        StartCoroutine(LoadScene(BonusGameSceneIndex));
        ChangeStateForRegisteredGameobjects(MainMenuSceneIndex, false);
    }

    public void UnloadBonusScene()
    {
        StartCoroutine(UnloadScene(BonusGameSceneIndex));
        ChangeStateForRegisteredGameobjects(MainMenuSceneIndex, true);
    }

    /// <summary>
    /// With the default 0.75 s wait and no loading scene present, the coroutine waits about 3 s
    /// plus load time: after loading the loading scene, before the target load, after progress ends
    /// and after activation.
    /// </summary>
    protected IEnumerator LoadScene(int sceneWantToLoadindex, bool showloading = true)
    {
        if (onProgressEvent != null)
        {
            onProgressEvent(-1f);
        }
        if (showloading)
        {
            if (SceneManager.GetSceneByBuildIndex(LoadingSceneIndex).isLoaded == false)
            {
                yield return SceneManager.LoadSceneAsync(LoadingSceneIndex, LoadSceneMode.Additive);
                yield return new WaitForSeconds(WaitingTimeBetweenTransitions);
                ChangeStateForRegisteredGameobjects(LoadingSceneIndex, false);
                // Scene 0's registered objects are switched off only when the loading scene had to
                // be loaded first.
                ChangeStateForRegisteredGameobjects(0, false);
            }
            else
            {
                ChangeStateForRegisteredGameobjects(LoadingSceneIndex, false);
            }
        }

        yield return new WaitForSeconds(WaitingTimeBetweenTransitions);

        AsyncOperation thisload = SceneManager.LoadSceneAsync(sceneWantToLoadindex, LoadSceneMode.Additive);
        // With activation held back, Unity stops progress at 0.9 and isDone stays false. The loop
        // therefore breaks at 0.9 instead of waiting on isDone.
        thisload.allowSceneActivation = false;
        do
        {
            if (onProgressEvent != null)
            {
                onProgressEvent(thisload.progress);
            }
            if (thisload.progress >= 0.9f)
            {
                break;
            }
            yield return null;
        }
        while (!thisload.isDone);
        if (onProgressEvent != null)
        {
            onProgressEvent(1f);
        }

        yield return new WaitForSeconds(WaitingTimeBetweenTransitions);
        thisload.allowSceneActivation = true;

        if (showloading)
        {
            ChangeStateForRegisteredGameobjects(LoadingSceneIndex, true);
            yield return new WaitForSeconds(WaitingTimeBetweenTransitions);
        }


        // The new scene becomes active so objects created later go into it.
        SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(sceneWantToLoadindex));

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Unlike LoadScene, this always brings up the loading scene. It then polls the unload until
    /// isDone.
    /// </summary>
    protected IEnumerator UnloadScene(int sceneWantToUnloadindex)
    {
        if (onProgressEvent != null)
        {
            onProgressEvent(-1f);
        }

        if (SceneManager.GetSceneByBuildIndex(LoadingSceneIndex).isLoaded == false)
        {
            yield return SceneManager.LoadSceneAsync(LoadingSceneIndex, LoadSceneMode.Additive);
            yield return new WaitForSeconds(WaitingTimeBetweenTransitions);
            ChangeStateForRegisteredGameobjects(LoadingSceneIndex, false);
        }
        else
        {
            ChangeStateForRegisteredGameobjects(LoadingSceneIndex, false);
        }

        yield return new WaitForSeconds(WaitingTimeBetweenTransitions);


        AsyncOperation thisload = SceneManager.UnloadSceneAsync(sceneWantToUnloadindex);
        do
        {
            if (onProgressEvent != null)
            {
                onProgressEvent(thisload.progress);
            }
            yield return null;
        }
        while (!thisload.isDone);

        if (onProgressEvent != null)
        {
            onProgressEvent(1f);
        }

        yield return new WaitForSeconds(WaitingTimeBetweenTransitions);

        ChangeStateForRegisteredGameobjects(LoadingSceneIndex, true);

        yield return new WaitForSeconds(WaitingTimeBetweenTransitions);

        // When the gameplay or bonus scene is removed, the menu is made the active scene again.
        if (sceneWantToUnloadindex == GameplaySceneIndex || sceneWantToUnloadindex == BonusGameSceneIndex)
        {
            SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(MainMenuSceneIndex));
        }
    }


    /// <summary>
    /// Registration and state changes are keyed by scene build index and handled by
    /// StandAloneGameobjectsController.
    /// </summary>
    public bool RegisterObject(int levelindex, CrossLevelGameobject g)
    {
        return StandAloneGameobjectsController.RegisterObject(levelindex, g);
    }
    public bool UnregisterObject(int levelindex, CrossLevelGameobject g)
    {
        return StandAloneGameobjectsController.UnregisterObject(levelindex, g);
    }
    public void ChangeStateForRegisteredGameobjects(int levelindex, bool state)
    {
        StandAloneGameobjectsController.ChangeStateForGameobjects(levelindex, state);
    }

    public void SpawnChipPrefabs(Vector3 position, int amount)
    {
        StandaloneChipsFXController.SpawnChipPrefabs(position, amount) ;
    }
    public void SpawnChipPrefabsMainMenu(Vector3 position, int amount)
    {
        StandaloneChipsFXController.SpawnChipPrefabsMainMenu(position, amount);
    }

}

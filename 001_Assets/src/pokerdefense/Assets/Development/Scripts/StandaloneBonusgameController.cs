/*
 * Runs one bonus round at a time from the menu: a caller picks the round with
 * RegisterForBonusgame, then StartGame either charges the wheel entry fee and schedules a spin, or
 * hides the balance and asks the backend to load the bonus scene. For the wheel, the chips-awarded
 * event starts _wheelFinishSeq, which returns to the lobby, credits the win, flies chips and ends
 * in BonusGameCallback. For the bowler game, a scene-change handler fires the menu-to-bonus
 * transition, and BonusGameCallback later schedules ReturnToMainMenu to unload the scene. The HUD
 * objects must be registered before any show or hide method runs, because those methods use the
 * fields directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BustOutModule;

using UnityEngine.SceneManagement;

public class StandaloneBonusgameController : MonoBehaviour
{

    /// <summary>
    /// Looked up on the first wheel registration and then cached; the mediator is found in the same
    /// step.
    /// </summary>
    protected Casino_BlackJack.BJBustoutSequenceController _wheelComponent;
    protected BustOutModule.BustOutModuleMediator _wheelMediator;

    protected DialogFee _feeDialog;
    protected DialogFeeBG _feeDialogBG;
    protected GameObject _hud;
    protected GameObject _balancehud;
    protected GameObject _balancelabel;
    protected GameObject _settings;
    protected GameObject _help;
    protected GameObject _lobby;

    /// <summary>
    /// The pending bonus round, where NULL means none. BonusGameCallback, Dialog_OnCancel and
    /// UnregisterAll reset it.
    /// </summary>
    protected BG_TYPE _currentBonusgame;

    public enum BG_TYPE
    {
        NULL = 0,
        WHEELSPIN,
        BOWLERGAME
    }


    /// <summary>
    /// Win from the last spin, stored by the award handler and read by _wheelFinishSeq after its
    /// delays.
    /// </summary>
    protected int winAmount;

    /// <summary>
    /// Seconds after a wheel round ends before the lobby HUD comes back.
    /// </summary>
    public float wheelSpinFinishDelay = 2.5f;
    /// <summary>
    /// Pause between each step of the wheel finish sequence.
    /// </summary>
    public float wheelWaitBetweenActions = 1f;
    /// <summary>
    /// Seconds between the end of the bowler game and the bonus scene unload.
    /// </summary>
    public float bgFinishDelay = 2f;

    private void Start()
    {
        _currentBonusgame = BG_TYPE.NULL;

    }

    public BG_TYPE CheckForBonusType()
    {
        return _currentBonusgame;
    }

    public void RegisterForBonusgame(BG_TYPE gametype)
    {
        // The type is stored for both rounds, but only the wheel needs objects looked up.
        _currentBonusgame = gametype;
        switch (gametype)
        {
            case BG_TYPE.WHEELSPIN:
                {
                    if (!_wheelComponent)
                    {
                        // Requires an active object named BustOutCanvasLobby in the loaded scenes;
                        // otherwise Find returns null and this line throws.
                        _wheelComponent = GameObject.Find("BustOutCanvasLobby").GetComponentInChildren<Casino_BlackJack.BJBustoutSequenceController>();

                        _wheelMediator = FindObjectOfType<BustOutModule.BustOutModuleMediator>();
                    }
                }
                break;
            case BG_TYPE.BOWLERGAME:
                {
                }
                break;
        }
    }

    public void RegisterLobbyHud(GameObject hud)
    {
        _hud = hud;
    }

    public void ShowBalanceWidget(bool show)
    {
        _balancehud.SetActive(show);
        _balancelabel.SetActive(show);
    }

    public void ShowAllHud()
    {
        _balancehud.SetActive(true);
        _balancelabel.SetActive(true);
        _settings.SetActive(true);
        _lobby.SetActive(true);
        _help.SetActive(true);
    }

    public void ShowOnlyBalance(bool show)
    {
        _balancehud.SetActive(show);
        _balancelabel.SetActive(show);
        _settings.SetActive(!show);
        // With show false, the lobby and help objects keep their current state rather than being
        // turned back on. With show true, they, like settings, are turned off.
        _lobby.SetActive(_lobby.activeSelf && !show);
        _help.SetActive(_help.activeSelf && !show);
    }

    public void RegisterBalanceWidget(GameObject balancehud, GameObject balancelabel, GameObject settings, GameObject help, GameObject lobby)
    {
        _balancehud = balancehud;
        _balancelabel = balancelabel;
        _settings = settings;
        _help = help;
        _lobby = lobby;
    }



    public void ShowLobbyHud()
    {
        _hud.gameObject.SetActive(true);
    }

    public void HideLobbyHud()
    {
        _hud.gameObject.SetActive(false);
    }

    public void RegisterFeeDialog(DialogFee dialog)
    {
        _feeDialog = dialog;
    }

    public void RegisterFeeDialogBG(DialogFeeBG dialog)
    {
        _feeDialogBG = dialog;
    }

    public void ShowFeeDialog(bool show)
    {
        if (show)
        {
            _feeDialog.Open();
        }
        else
        {
            _feeDialog.Close();
        }
    }

    /// <summary>
    /// Returns false only when the wheel fee cannot be paid. It returns true for every other case,
    /// including a NULL type where nothing starts.
    /// </summary>
    public bool StartGame()
    {
        Debug.Log("Start Bonus game::" + _currentBonusgame);
        switch (_currentBonusgame)
        {
            case BG_TYPE.WHEELSPIN:
                {
                    // The fee is looked up by the enum name, e.g. "WHEELSPIN", so the rules
                    // dictionary must hold that key.
                    int base_amount = StandaloneLevelController.Instance.StandaloneRulecController.CurrentBonusgameEntryFees[_currentBonusgame.ToString()];
                    if (BackendFactory.GetBackendInstance().GetCurrentBalance() < base_amount)
                    {
                        return false;
                    }
                    PlayerDataController.Instance.SubtractBalance(base_amount);
                    // Subscribed before the spin starts so the award reaches
                    // _wheelComponent_OnChipsAwarded.
                    _wheelComponent.OnChipsAwarded += _wheelComponent_OnChipsAwarded;
                    // Invoke works by method name, so this string has to match StartWheelSpin; the
                    // spin starts one second later.
                    Invoke("StartWheelSpin", 1);
                }
                break;
            case BG_TYPE.BOWLERGAME:
                {
                    ShowBalanceWidget(false);
                    // Subscribed before the load so the handler sees the menu-to-bonus scene
                    // switch.
                    SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
                    BackendFactory.GetBackendInstance().LoadBonusScene();
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Must be called while _currentBonusgame still holds the finished round. It clears the type at
    /// the end, so a second call reaches the default branch and shows the whole HUD.
    /// </summary>
    public void BonusGameCallback()
    {
        switch (_currentBonusgame)
        {
            case BG_TYPE.WHEELSPIN:
                {
                    Invoke("ShowLobbyHud", wheelSpinFinishDelay);
                }
                break;
            case BG_TYPE.BOWLERGAME:
                {
                    SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
                    ShowBalanceWidget(false);
                    Invoke("ReturnToMainMenu", bgFinishDelay);
                }
                break;
            default:
                ShowAllHud();
                break;
        }
        _currentBonusgame = BG_TYPE.NULL;
    }

    private void Dialog_OnCancel()
    {
        Debug.Log("Dialog_OnCancel");
        _currentBonusgame = BG_TYPE.NULL;
    }

    private void Dialog_OnConfirm()
    {
        StartGame();
    }

    private void _wheelComponent_OnChipsAwarded(long obj)
    {
        winAmount = (int)obj;
        StartCoroutine(_wheelFinishSeq());
    }

    /// <summary>
    /// With the defaults: wait 1 s, return to lobby, wait 1 s, credit the win, then wait flight
    /// time 0.75 + 1 = 1.75 s before BonusGameCallback. That call shows the lobby HUD 2.5 s later.
    /// </summary>
    IEnumerator _wheelFinishSeq()
    {
        yield return new WaitForSeconds(wheelWaitBetweenActions);
        _wheelComponent.ReturnToLobby();
        yield return new WaitForSeconds(wheelWaitBetweenActions);
        PlayerDataController.Instance.AddBalance(winAmount);
        StandaloneLevelController.Instance.SpawnChipPrefabsMainMenu(Vector3.zero, winAmount);
        yield return new WaitForSeconds(StandaloneLevelController.Instance.StandaloneChipsFXController.ChipPrefabFlightTime + wheelWaitBetweenActions);
        BonusGameCallback();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Reacts only to the menu-to-bonus switch. If no object carries the "Base to Bonus" tag,
    /// nothing happens.
    /// </summary>
    private void SceneManager_activeSceneChanged(Scene oldScene, Scene newScene)
    {
        if ((oldScene.buildIndex == StandaloneLevelController.Instance.GetMenuSceneIndex() && newScene.buildIndex == StandaloneLevelController.Instance.GetBonusGameSceneIndex()))
        {
            GameObject m = GameObject.FindGameObjectWithTag("Base to Bonus");
            if (m)
                m.GetComponent<CallaZa.StateTransition>().Transition();
        }
    }

    private void ReturnToMainMenu()
    {
        BackendFactory.GetBackendInstance().UnloadBonusScene();
        // ShowOnlyBalance(false) turns settings back on; the next call then turns the balance on
        // again.
        ShowOnlyBalance(false);
        ShowBalanceWidget(true);
    }

    private void StartWheelSpin()
    {
        _wheelMediator.StartSpin();
    }

    /// <summary>
    /// Clears any pending round and the scene handler, and restores the balance widgets.
    /// </summary>
    public void UnregisterAll()
    {
        _currentBonusgame = BG_TYPE.NULL;
        SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
        ShowBalanceWidget(true);
    }
}

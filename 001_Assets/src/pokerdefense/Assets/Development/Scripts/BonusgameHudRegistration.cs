/*
 * At Start, hands the bonus-game controller its balance HUD, balance label, and settings, help and
 * lobby objects. It reaches the controller through the level controller's singleton.
 */
using UnityEngine;

public class BonusgameHudRegistration : MonoBehaviour
{
    [SerializeField]
    protected GameObject BalanceHud;
    [SerializeField]
    protected GameObject BalanceLabel;
    [SerializeField]
    protected GameObject Settings;
    [SerializeField]
    protected GameObject Help;
    [SerializeField]
    protected GameObject Lobby;

    private void Start()
    {
        StandaloneLevelController.Instance.StandaloneBonusgameController.RegisterBalanceWidget(BalanceHud, BalanceLabel, Settings, Help, Lobby);
    }
}

/*
 * Runs the lobby's paid wheel spin through the bonus-game controller. Start registers the fee
 * dialog and lobby HUD with the controller. OfferWheelSpin registers a wheel-spin bonus game and
 * opens the backdrop and the fee dialog. PayFee closes both and, if the controller starts the
 * game, hides the HUD and runs the bust-out wheel.
 */
using UnityEngine;

public class WheelSpinLobbyButton : MonoBehaviour
{
    [SerializeField]
    protected DialogFee FeeDialog;
    [SerializeField]
    protected DialogFeeBG FeeDialogBG;
    [SerializeField]
    protected GameObject LobbyHud;
    [SerializeField]
    protected Casino_BlackJack.BJBustoutSequenceController Wheel;

    protected StandaloneBonusgameController BonusgameController
    {
        get
        {
            return StandaloneLevelController.Instance.StandaloneBonusgameController;
        }
    }

    private void Start()
    {
        BonusgameController.RegisterFeeDialog(FeeDialog);
        BonusgameController.RegisterLobbyHud(LobbyHud);
    }

    public void OfferWheelSpin()
    {
        BonusgameController.RegisterForBonusgame(StandaloneBonusgameController.BG_TYPE.WHEELSPIN);
        FeeDialogBG.Open();
        BonusgameController.ShowFeeDialog(true);
    }

    public void PayFee()
    {
        CloseFeeDialog();
        // Only a true result from StartGame hides the HUD and spins the wheel; otherwise paying
        // just closes the dialog.
        if (BonusgameController.StartGame())
        {
            BonusgameController.HideLobbyHud();
            Wheel.StartBustoutSequence();
        }
    }

    public void CloseFeeDialog()
    {
        BonusgameController.ShowFeeDialog(false);
        FeeDialogBG.Close();
    }
}

/*
 * Drives the slot game's win box, reel anticipation overlays and bet readout from static Slot
 * events. At spin start it closes any showing win box and awards experience from the current and
 * maximum bets. At spin end it shows a counted-up win box placed by jackpot level and hides all
 * overlays. Scatter anticipation turns a reel's overlay on, and reel landing turns it off. Awake
 * publishes the instance, and OnDisable removes every handler that OnEnable adds.
 */
using UnityEngine;

public class SlotUIWrapper : MonoBehaviour
{
    public TextContainer betText;
    public TextContainer balanceText;

    [SerializeField]
    private GameObject winBox;
    private WinBox winboxComp;


    [SerializeField]
    private DialogInterface PaysDialog;


    [SerializeField]
    private float WinboxNormalPos;
    [SerializeField]
    private float[] WinboxJackpotPositions;

    [SerializeField]
    private JackpotListener jackpotListener;

    [SerializeField]
    private Transform SpinExpAnchor;

    [SerializeField]
    private Transform SpinChipsAnchor;

    [SerializeField]
    private GameObject[] AnticipationOverlays;


    public DialogInterface GetPaysDialog()
    {
        return PaysDialog;
    }

    private static SlotUIWrapper instance;
    public static SlotUIWrapper Instance {
        get {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

	void Start () {
	}

    void OnEnable()
    {
        Slot.OnSpinDone += SetWinText;
        Slot.OnSpinBegin += ClearWinText;
        Slot.OnSpinBegin += AwardExp;
        Slot.OnSpinDone += ResetAnticipation;

        Slot.OnAnticipationScatterBegin += ShowAnticipation;
        Slot.OnReelLand += HideAnticipation;
    }

    void OnDisable()
    {
        Slot.OnSpinDone -= SetWinText;
        Slot.OnSpinBegin -= ClearWinText;
        Slot.OnSpinBegin -= AwardExp;
        Slot.OnSpinDone -= ResetAnticipation;

        Slot.OnAnticipationScatterBegin -= ShowAnticipation;
        Slot.OnReelLand -= HideAnticipation;
    }

    /// <summary>
    /// data.reel is used as a zero-based overlay index; indexes past the end of the array are
    /// logged rather than used.
    /// </summary>
    void ShowAnticipation(SlotScatterHitData data) {
        int reel = data.reel;
        if (reel < AnticipationOverlays.Length) {
            AnticipationOverlays[reel].SetActive(true);
        } else {
            Debug.LogErrorFormat("No anticipation for reel {0}", reel);
        }
    }

    /// <summary>
    /// The landed reel number is reduced by one before indexing, so reel 1 hides overlay 0.
    /// </summary>
    void HideAnticipation(int reel) {
        reel--;
        if (reel < AnticipationOverlays.Length) {
            AnticipationOverlays[reel].SetActive(false);
        } else {
            Debug.LogErrorFormat("No anticipation for reel {0}", reel);
        }
    }

    void HideAllAnticipation() {
        foreach (var overlay in AnticipationOverlays) {
            overlay.SetActive(false);
        }
    }

    void ResetAnticipation(int win, int totalBet) {
        HideAllAnticipation();
    }

    void AwardExp(SlotWinData data) {
        int maxBet = Slot.Instance.refs.credits.GetMaxBet();
        int playerBet = Slot.Instance.refs.credits.totalBet();
        AwardSlotXp.AwardWithAnchor(playerBet, maxBet, SpinExpAnchor.position);
    }

    void ClearWinText(SlotWinData data) {
        // Acts only when the win box is showing: the count-up is completed before the close
        // animation trigger fires.
        if (winBox.activeInHierarchy) {

            winboxComp.FinishCountup();

            winBox.GetComponent<Animator>().SetTrigger("close");
        }
    }

    /// <summary>
    /// A zero win leaves the box hidden. The WinBox component is cached on the first win, and the
    /// height comes from the jackpot level, clamped to the last configured position: level 3 with
    /// two positions uses index 1, and a negative level keeps WinboxNormalPos.
    /// </summary>
    void SetWinText(int win, int totalBet) {
        if (win > 0) {

            StandaloneLevelController.Instance.SpawnChipPrefabs(SpinChipsAnchor.position, win);

            if (winboxComp == null) {
                winboxComp = winBox.GetComponent<WinBox>();
            }

            winboxComp.CountToValue(win);
            float YPos = WinboxNormalPos;

            int jackpotIndex = jackpotListener.GetJackpotLevelForCredits(win);
            if (jackpotIndex >= 0) {
                jackpotIndex = Mathf.Min(jackpotIndex, WinboxJackpotPositions.Length - 1);
                YPos = WinboxJackpotPositions[jackpotIndex];
            }

            winBox.transform.SetPosY(YPos);
            winBox.SetActive(true);
        }
    }




    #region TEMP READOUTS
    /// <summary>
    /// Refreshes the bet readout every frame, showing it in red when the current bet is not valid
    /// and formatting it with group separators through N0.
    /// </summary>
    void Update () {
        if (Slot.Instance.refs.credits.validBet()) {
            betText.SetColor(Color.white);
        } else {
            betText.SetColor(Color.red);
        }
        betText.SetText(Slot.Instance.refs.credits.totalBet().ToString("N0"));
    }


    /// <summary>
    /// Thin wrappers that forward straight to Slot.Instance and its credits object.
    /// </summary>
    public void spinReels() {
        Slot.Instance.spin(false);
    }

    void getCredits() {
    }
    void maxBet() {
        Slot.Instance.refs.credits.betMax();
    }
    void increaseBet() {
        Slot.Instance.refs.credits.incBetPerLine();
    }
    void decreaseBet() {
        Slot.Instance.refs.credits.decBetPerLine();
    }
    void increaseLines() {
        Slot.Instance.refs.credits.incLinesPlayed();
    }
    void decreaseLines() {
        Slot.Instance.refs.credits.decLinesPlayed();
    }
    #endregion
}

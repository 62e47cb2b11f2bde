using UnityEngine;

public class SlotFreeSpinner : MonoBehaviour {
    const string SpinsTemplate = "{0}";

    [SerializeField] GameObject FreespinOverlay;
    [SerializeField] TextContainer SpinsRemainingLabel;

	bool spinsPaused = false;

    uint _freeSpinCount;
    uint FreeSpinCount {
		get {
			return _freeSpinCount;
		}
		set {
            if (value != _freeSpinCount)
            {
                _freeSpinCount = value;
                SpinsRemainingLabel.SetText(string.Format(SpinsTemplate, _freeSpinCount));
            }
        }
    }

	bool spinning = false;
	
    /// <summary>
    /// Adds free spins to the count
    /// Use this and not FreeSpinCount += spins;
    /// </summary>
    /// <param name="spins"></param>
    public void AddFreeSpins(uint spins) {
        FreeSpinCount += spins;
        if (Slot.Instance.state == SlotState.playingwins) {
            Slot.Instance.setState(SlotState.ready);
            Slot.Instance.refs.wins.reset();
        }
    }

    public void OnEnable() {
        Slot.OnWinDisplayedCycle += OnSlotWinCycle;
    }

    public void OnDisable() {
        Slot.OnWinDisplayedCycle -= OnSlotWinCycle;
    }

    void OnSlotWinCycle(int count) {
        if (Slot.Instance.state == SlotState.playingwins && FreeSpinCount > 0) { // Can't check count directly because it will always be zero if it's a winning spin
            Slot.Instance.setState(SlotState.ready);
            Slot.Instance.refs.wins.reset();
        }
    }

    public void SlamReels() {
        if (Slot.Instance.state == SlotState.spinning) {
            Slot.Instance.spin(true);
        }
        else {
            OnSlotWinCycle(0);
        }
    }

	void Update() {
        if (Slot.Instance == null)
        {
            Debug.LogError("SLOT IS NULL");
            return;
        }
		if( !spinsPaused && Slot.Instance.state == SlotState.ready && FreeSpinCount > 0 ) {
			spinning = true;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			FreespinOverlay.SetActive( true );

            Slot.Instance.FreeSpinInProgress = true;

			--FreeSpinCount;
			Slot.Instance.spin( true );
		}
		else if( spinning && (Slot.Instance.state == SlotState.playingwins || Slot.Instance.state == SlotState.ready) && FreeSpinCount <= 0 ) {
            spinning = false;

            SFXPlayer.Instance.PlayClip(BonusGameSounds.Instance.GetBonusEndSound());
            FreespinOverlay.SetActive( false );
            Slot.Instance.FreeSpinInProgress = false;
			ExpManager.AddExp( ExpManager.EXP_AMOUNT.SL_BONUS_END, FreespinOverlay.transform.position );
            
            MessageSystem.GameEventBus.DispatchAsyncEvent(new MessageSystem.BetCompleteEvent(null));
            
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public void PauseFreespins( bool pause ) {
		spinsPaused = pause;
	}
	/// <summary>
	/// Sent by Slot.cs during the end of the bonus free spin game
	/// To continue spinning, free spins must be awarded first ( after it fades away )
	/// </summary>
	/// <param name="spins">Spins.</param>
	public void beginAutospin( int spins ) {


	}
}

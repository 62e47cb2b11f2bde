/*
 * Plays slot-machine sound effects in response to static events raised by Slot and ExpManager, all
 * routed through SFXPlayer.Instance. Handlers are attached in OnEnable and detached in OnDisable
 * from the same list, so a disabled object receives no callbacks. The pitch of the line-count and
 * bet-change sounds rises with the chosen value. The scatter anticipation loop starts on its own
 * event and is stopped whenever a reel lands.
 */
using UnityEngine;

public class SlotSounds : MonoBehaviour {
    public AudioClip changeLinesSound;
    public AudioClip changeBetSound;
    public AudioClip spinReelsSound;
    public AudioClip[] stopReelSounds;

    public AudioClip jackpotSound;
    public AudioClip scatterAnticipation;

    public AudioClip vipPointsEarned;
    public AudioClip vipPointsLevelUp;

    bool musicStarted = false;

    float FadedSlotAudioLevel = 0.25f;
    float FullVolumeSlotAudioLevel = 1.0f;

    void OnEnable() {
        Slot.OnSlotUpdate += OnSlotUpdate;
        Slot.OnSlotStateChangeTo += OnSlotStateChangeTo;
        Slot.OnSlotStateChangeFrom += OnSlotStateChangeFrom;
        Slot.OnSlotGUI += OnSlotGUI;

        Slot.OnSpinBegin += OnSpinBegin;
        Slot.OnSpinInsufficentCredits += OnSpinInsufficentCredits;
        Slot.OnSpinSnap += OnSpinSnap;
        Slot.OnSpinDone += OnSpinDone;
        Slot.OnSpinDoneNoWins += OnSpinDoneNoWins;

        Slot.OnLineWinComputed += OnLineWinComputed;
        Slot.OnLineWinDisplayed += OnLineWinDisplayed;
        Slot.OnAllWinsComputed += OnAllWinsComputed;
        Slot.OnScatterSymbolHit += OnScatterSymbolHit;
        Slot.OnAnticipationScatterBegin += OnAnticipationScatterBegin;

        Slot.OnWinDisplayedCycle += OnWinDisplayedCycle;

        Slot.OnReelLand += OnReelDoneSpinning;

        Slot.OnIncrementLinesPlayed += OnChangeLinesPlayed;
        Slot.OnDecrementLinesPlayed += OnChangeLinesPlayed;
        Slot.OnIncrementBetPerLine += OnChangeBet;
        Slot.OnDecrementBetPerLine += OnChangeBet;

        ExpManager.OnExpAdded += OnExpAdded;
        ExpManager.OnLevelUp += OnLevelUp;
    }

    /// <summary>
    /// Mirrors OnEnable handler for handler; the two lists must change together, or a static event
    /// keeps calling this component after it is disabled or destroyed.
    /// </summary>
    void OnDisable() {
        Slot.OnSlotUpdate -= OnSlotUpdate;
        Slot.OnSlotStateChangeTo -= OnSlotStateChangeTo;
        Slot.OnSlotStateChangeFrom -= OnSlotStateChangeFrom;
        Slot.OnSlotGUI -= OnSlotGUI;
        Slot.OnSpinBegin -= OnSpinBegin;
        Slot.OnSpinInsufficentCredits -= OnSpinInsufficentCredits;
        Slot.OnSpinSnap -= OnSpinSnap;
        Slot.OnSpinDone -= OnSpinDone;
        Slot.OnSpinDoneNoWins -= OnSpinDoneNoWins;

        Slot.OnLineWinComputed -= OnLineWinComputed;
        Slot.OnLineWinDisplayed -= OnLineWinDisplayed;
        Slot.OnAllWinsComputed -= OnAllWinsComputed;
        Slot.OnScatterSymbolHit -= OnScatterSymbolHit;
        Slot.OnAnticipationScatterBegin -= OnAnticipationScatterBegin;

        Slot.OnWinDisplayedCycle -= OnWinDisplayedCycle;

        Slot.OnReelLand -= OnReelDoneSpinning;

        Slot.OnIncrementLinesPlayed -= OnChangeLinesPlayed;
        Slot.OnDecrementLinesPlayed -= OnChangeLinesPlayed;
        Slot.OnIncrementBetPerLine -= OnChangeBet;
        Slot.OnDecrementBetPerLine -= OnChangeBet;

        ExpManager.OnExpAdded -= OnExpAdded;
        ExpManager.OnLevelUp -= OnLevelUp;
    }
    
    /// <summary>
    /// Sets musicStarted on the first slot update; later updates leave it unchanged.
    /// </summary>
    void OnSlotUpdate() {
        if (!musicStarted) {
            musicStarted = true;
        }
    }

    void OnSlotStateChangeFrom(SlotState state) {
        switch (state) {
            case SlotState.playingwins: {

            }
            break;

            case SlotState.ready: {

            }
            break;

            case SlotState.snapping: {

            }
            break;

            case SlotState.spinning: {

            }
            break;
        }
    }

    void OnSlotStateChangeTo(SlotState state) {
        switch (state) {
            case SlotState.playingwins: {

            }
            break;

            case SlotState.ready: {

            }
            break;

            case SlotState.snapping: {

            }
            break;

            case SlotState.spinning: {

            }
            break;
        }
    }

    /// <summary>
    /// Pitch rises from 0.5 with the share of lines played: 10 of 20 lines gives 0.5 + 0.5 = 1.0,
    /// and all 20 give 1.5. The float casts keep the division from truncating to a whole number.
    /// </summary>
    void OnChangeLinesPlayed(int lines) {
        float pitch = 0.5f + (float)lines / (float)Slot.Instance.lines.Count;
        SFXPlayer.Instance.PlayClip(changeLinesSound, pitch);
    }

    /// <summary>
    /// Pitch is scaled against the value of the last entry in betsPerLine: a bet of 5 against a
    /// last value of 10 gives 1.0, and a bet equal to it gives 1.5.
    /// </summary>
    void OnChangeBet(int bet) {
        float pitch = 0.5f + (float)bet / (float)Slot.Instance.betsPerLine[Slot.Instance.betsPerLine.Count - 1].value;
        SFXPlayer.Instance.PlayClip(changeBetSound, pitch);
    }

    void OnSpinBegin(SlotWinData data) {
        SFXPlayer.Instance.PlayClip(spinReelsSound);
    }

    void OnSpinInsufficentCredits() {
        
    }

    void OnSpinSnap() {
        
    }

    void OnSpinDone(int totalWon, int timesWin) {

    }

    /// <summary>
    /// Reel numbers arrive counting from 1, so reel 1 plays stopReelSounds[0] and the array needs
    /// an entry for every reel. The looping anticipation clip is stopped first, so it ends as each
    /// reel lands.
    /// </summary>
    void OnReelDoneSpinning(int reel) {
        SFXPlayer.Instance.StopClip(scatterAnticipation);
        SFXPlayer.Instance.PlayClip(stopReelSounds[reel - 1], 1.0f);
    }

    void OnSpinDoneNoWins() {

    }

	/// <summary>
	/// Only a positive experience gain plays a sound; zero or negative amounts stay silent.
	/// </summary>
	void OnExpAdded( long obj ) {
		if( obj > 0 ) {
			SFXPlayer.Instance.PlayClip( vipPointsEarned );
		}
	}
	void OnLevelUp( uint obj ) {
		SFXPlayer.Instance.PlayClip( vipPointsLevelUp );
	}

    void OnLineWinComputed(SlotWinData win) {
    
    }
    
    void OnLineWinDisplayed(SlotWinData win, bool isFirstLoop) {

    }

    void OnAllWinsComputed(SlotWinSpin win, int timesBet) {

    }

    /// <summary>
    /// The Vector2 converts to a Vector3 with z set to zero, so all three Euler angles are reset.
    /// </summary>
    void OnScatterSymbolHit(SlotScatterHitData hit) {
        // Reset the scatter animation to zero
        // This will help it kick off faster with both speed immediately
        hit.symbol.transform.eulerAngles = new Vector2(0,0);
    }

    /// <summary>
    /// The clip is stopped before the looping play, so a repeated anticipation event restarts the
    /// loop from a stopped state.
    /// </summary>
    void OnAnticipationScatterBegin(SlotScatterHitData hit) {
        SFXPlayer.Instance.StopClip(scatterAnticipation);
        SFXPlayer.Instance.PlayClipLooping(scatterAnticipation);
    }

    void OnWinDisplayedCycle(int count) {
        
    }

    void OnSlotGUI(SlotState state) {
    
    }
}

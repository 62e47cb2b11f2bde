/*
 * Runs autospin from a static flag. On each frame where the slot is ready and autospin is on,
 * Update spins if credits cover the total bet and counts down any spin limit. Autospin turns off
 * when credits run short, the limit is reached, the player levels up or the menu is disabled.
 * While autospin is on, each displayed win cycle returns the slot to ready.
 */
using UnityEngine;

public class AutospinMenu : MonoBehaviour {

    private static bool _autoSpinning = false;

    public static bool AutoSpinning
    {
        get
        {
            return _autoSpinning;
        }
        set
        {
            // Turning autospin on while wins are playing skips the rest of the win display, so the
            // next spin can start.
            if (Slot.Instance != null && value == true && _autoSpinning == false && Slot.Instance.state == SlotState.playingwins)
            {
                Slot.Instance.setState(SlotState.ready);
                Slot.Instance.refs.wins.reset();
            }
            _autoSpinning = value;
        }
    }

	public void OnEnable () {
        Slot.OnWinDisplayedCycle += OnSlotWinCycle;
        MessageSystem.GameEventBus.RegisterEventListener(typeof(MessageSystem.LevelUpEvent), OnLevelUp, 0);
	}
	
	public void OnDisable () {
        AutoSpinning = false;
        Slot.OnWinDisplayedCycle -= OnSlotWinCycle;
        MessageSystem.GameEventBus.RemoveEventListener(typeof(MessageSystem.LevelUpEvent), OnLevelUp);
    }

    void OnLevelUp(MessageSystem.BaseMessage m) {
        AutoSpinning = false;
    }

    void OnSlotWinCycle(int count)
    {
        if (AutoSpinning)
        {
            Slot.Instance.setState(SlotState.ready);
            Slot.Instance.refs.wins.reset();
        }
    }

    private bool trayVisible = false;
    private int spinsLeft = 0;

    void Update() {
        if (Slot.Instance.state == SlotState.ready && AutoSpinning) {
            //are we able to autospin?
            if (Slot.Instance.refs.credits.totalCredits() >= Slot.Instance.refs.credits.totalBet()) {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                Slot.Instance.spin();
                // A limit of 0 means unlimited; with a limit of 3, the count reaches 0 on the
                // third spin and autospin stops.
                if (spinsLeft > 0 && --spinsLeft == 0) AutoSpinning = false;
            }
            else {
                //not enough credits, cancel autospin
                AutoSpinning = false;
            }
        }
        else if (Slot.Instance.state == SlotState.ready && !AutoSpinning) {
            // Restores the normal screen sleep that autospinning turned off.
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            spinsLeft = 0;
        }
    }

    public void beginAutospin(int spincount) {
        AutoSpinning = true;
        spinsLeft = spincount;
    }
}

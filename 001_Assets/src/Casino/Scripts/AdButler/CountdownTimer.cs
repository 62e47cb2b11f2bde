/*
 * Shows a countdown in a text label and activates a target object when it reaches zero. OnEnable
 * calls Reset, which takes the duration from the ad manager's current frame and records the
 * unscaled start time. Update then recomputes the remaining whole seconds each frame.
 */
using UnityEngine;
using TMPro;

public class CountdownTimer : MonoBehaviour {

   	public int Timer;
    [SerializeField] public GameObject GameObjectToOperate;

    public TextMeshProUGUI text;
    float StartingTimestamp;

    int  _CurrentTimer = -1;

    GameObject TextObj;

    int CurrentTimer
    {
        get { return _CurrentTimer; }
        set
        {
            // The label is rewritten only when the value changes, so per-frame updates don't
            // reassign identical text.
            if (value != _CurrentTimer)
            {
                _CurrentTimer = value;
                if ( text != null )
                    text.text = _CurrentTimer.ToString();
            }
        }
    }

    private void Awake()
    {
        TextObj = text.gameObject;

        if (GameObjectToOperate == null)
        { 
            GameObjectToOperate = gameObject;
        }
    }

    private void OnEnable()
    {
        Reset();
    }

    private void OnDisable()
    {
    }

    void Update ()
    {
        // Example: with Timer 5 and 2.7 s elapsed, the floor gives 2, so 3 is shown.
        CurrentTimer = Timer - Mathf.FloorToInt( Time.unscaledTime - StartingTimestamp );
        if ( CurrentTimer <= 0 )
        {
            GameObjectToOperate.SetActive( true );
            TextObj.SetActive ( false );
        }
        else
        {
            // When the target is this object itself, it stays active so Update keeps running.
            if (GameObjectToOperate != gameObject) GameObjectToOperate.SetActive( false );
            TextObj.SetActive( true );
        }

	}
	
	public void Reset()
    {
        switch (AdsVideoManager.Instance.CurrentFrame)
        {
            case AdsVideoManager.COMBREAKADS_FRAME_ID:
            default:
                Timer = (int)AdsVideoManager.Instance.HouseAdWaitTime;
                break;
            case AdsVideoManager.REWARDEDADS_FRAME_ID:
                Timer = (int)AdsVideoManager.Instance.HouseAdWaitTimeBustOut;
                break;
        }

        CurrentTimer = -1;

        StartingTimestamp = Time.unscaledTime;
    }
}

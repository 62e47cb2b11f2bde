/*
 * Decides when to open a rate-us prompt, using a JSON config that comes from ConfigReader or from
 * the fallback text asset. StartCheck asks the loaded RateUsData whether showing is allowed and
 * whether enough days or launches have passed. If so, a coroutine waits the configured time and
 * then turns on event detection. Game code reports events through EventTriggered, which calls
 * openCallback when matching events reach the configured count. While detection is still off, a
 * pause event calls it as soon as checking has started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// Rate us controller.
/// </summary>
public class RateUsController: MonoBehaviour
{
    [SerializeField]
    private string RateUsConfigName = "rate-us.json";

    public TextAsset fallbackRateUsData;

    RateUsData currentRateUsData;

    public static RateUsController Instance;
    protected Dictionary<string,object> RateUsParams;
    public RateUsCallback openCallback;

    protected int starRateIndex; //for star rating UI

    private bool areEventsDetecting;
    private bool isCheckingStarted;

    private int triggeredEventsCount;

    private Coroutine waitForCheckRoutine;

    public string RateUsURL {
        get { return currentRateUsData.GameUrl; }
    }

    public delegate void RateUsCallback();

    private void Awake()
    {
        Instance = this;
        isCheckingStarted = false;
    }

    private void Start()
    {
        LoadData();
    }

    /// <summary>
    /// A null config falls back to the text asset. Every key read below must be present, and
    /// numeric values must parse as int, or the lookup or parse throws before currentRateUsData is
    /// replaced.
    /// </summary>
    public void LoadData(string config)
    {
        if (config == null)
        {
            config = fallbackRateUsData.text;
        }

        RateUsParams = Json.Deserialize(config) as Dictionary<string, object>;

        List<object> jWaitingForEvents = RateUsParams["waitingForEvents"] as List<object>;
        string[] waitingForEvents = new string[jWaitingForEvents.Count];

        for (int i = 0; i < jWaitingForEvents.Count; i++)
        {
            waitingForEvents[i] = jWaitingForEvents[i].ToString();
        }

        string gameUrl = RateUsParams["gameUrl"].ToString();

        currentRateUsData = new RateUsData(
            int.Parse(RateUsParams["rateUsPeriodDays"].ToString()),
            int.Parse(RateUsParams["rateUsPeriodLaunchers"].ToString()),
            int.Parse(RateUsParams["waitInGameMinutesInSeconds"].ToString()),
            int.Parse(RateUsParams["waitForEventsCount"].ToString()),
            waitingForEvents,
            int.Parse(RateUsParams["neverAgainPeriod"].ToString()),
            gameUrl
            );
    }
    /// <summary>
    /// Loads the data.
    /// </summary>
    public void LoadData()
    {
        // Passes the string overload to ConfigReader as the callback that receives the config
        // text.
        ConfigReader.GetConfig(RateUsConfigName, LoadData);
    }
    /// <summary>
    /// Raises the button  don't show again event.
    /// </summary>
    public void OnButton_DontShowAgain() 
    {
        currentRateUsData.StopShowRateScreen();
    }



	/// <summary>
	/// Start checking rate data
	/// </summary>
	public void StartCheck()
	{           
        if(!currentRateUsData.AllowToShow())
        {
            return;
        }

		// Counts whole days only, so a gap of 3 days 20 hours gives 3.
		int daysLeft = (currentRateUsData.CurrentLaunchDate - currentRateUsData.LastLaunchDate).Days;
		int launchesDone = currentRateUsData.LaunchTimes;

		Debug.Log ("daysLeft = " + daysLeft);
		Debug.Log ("launchesDone = " + launchesDone);

        // Either condition is enough. With RateUsPeriodDays 3, a 4-day gap starts the wait but a
        // 3-day gap does not, unless the launch count has reached RateUsPeriodLaunchers.
        if (daysLeft > currentRateUsData.RateUsPeriodDays||currentRateUsData.LaunchTimes >= currentRateUsData.RateUsPeriodLaunchers)
	    {
			// Calling StartCheck again while a wait is running starts another coroutine, and only
			// the newest handle is kept for StopChecking.
			waitForCheckRoutine = StartCoroutine (WaitForCheck ());
    	}
	}

    protected IEnumerator WaitForCheck()
    {
        Debug.Log("WaitForCheck -- detect Natural pause");
        // Detection stays off during the wait, and isCheckingStarted is set, so in this period
        // only a PAUSE event can open the prompt.
        areEventsDetecting = false;
        isCheckingStarted = true;

        triggeredEventsCount = 0;
        
        yield return new WaitForSeconds(currentRateUsData.WaitInGameMinutesSeconds);
        StartDetectingEvents();
    }

    public void StartDetectingEvents()
    {
        Debug.Log("StartDetectingEvents");
        areEventsDetecting = true;
    }

    public void EventTriggered(RateUsData.RateEvent rateEvent)
    {
        if (areEventsDetecting)
        {
            // Adds at most one per call, even if the event appears several times in the list.
            foreach (RateUsData.RateEvent e in currentRateUsData.WaitingForEvents)
            {
                if (e == rateEvent)
                {
                    //меняем счетчик
                    triggeredEventsCount++;
                    break;
                }
            }

            // Uses equality rather than >=, so the callback fires when the count reaches the
            // target, and later matches move past it without firing again. With WaitForEventsCount
            // 2, the second matching event opens the prompt.
            if (triggeredEventsCount == currentRateUsData.WaitForEventsCount)
            {
                openCallback();
            }
        }
        else
        {
            // Before detection starts, a PAUSE opens the prompt only after WaitForCheck has begun.
            if (rateEvent == RateUsData.RateEvent.PAUSE)
            {
                if (isCheckingStarted)
                    openCallback();
            }
        }
    }

    /// <summary>
    /// Clears both flags, so EventTriggered does nothing until checking or detection starts again.
    /// </summary>
    public void StopChecking() {
        isCheckingStarted = false;
        if (waitForCheckRoutine != null)
        {
            StopCoroutine(waitForCheckRoutine);
            waitForCheckRoutine = null;
        }
        areEventsDetecting = false;
    }
}

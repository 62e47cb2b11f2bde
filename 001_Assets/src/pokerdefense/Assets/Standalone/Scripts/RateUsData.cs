/*
 * Tracks in PlayerPrefs when and how often the game has been launched, together with the settings
 * that decide when a rate prompt may appear. The parameterised constructor either restores the
 * stored dates and increments the launch count, or seeds fresh records through Reset. It then
 * copies the settings and parses the event names into RateEvent values. CheckForNeverAgainPeriod
 * compares the days since first launch with a threshold. StopShowRateScreen sets a flag that
 * AllowToShow reads.
 */
using System;
using UnityEngine;

public class RateUsData
{
    public const string RATEPERIODKEY = "rateUsPeriodDays";
    public const string RATEPERIODLAUNCHERKEY = "rateUsPeriodLaunchers";
    public const string WAITINGAMEKEY = "waitInGameMinutesInSeconds";
    public const string WAITFOREVENTSCOUNTKEY = "waitForEventsCount";
    public const string WAITFOREVENTS = "waitingForEvents";
    public const string NEVERAGAINPERIODKEY = "neverAgainPeriod";
    public const string GAMEURLKEY = "gameUrl";
    public const string GAMEURLKEYIOS = "gameUrlIOS";


    public enum RateEvent
    {
        WIN,
        LOSE,
        PAUSE
    }
    private DateTime firstLaunchDate;

    private DateTime currentLaunchDate;
    private DateTime lastLaunchDate;


    private int launchTimes;
    private string gameUrl;
    private RateEvent[] waitingForEvents;
    private int currentTriggeredEventsCount;


    /// <summary>
    /// These defaults survive only on the parameterless constructor path, because the other
    /// constructor overwrites all five.
    /// </summary>
    private int rateUsPeriodDays = 5;
    private int rateUsPeriodLaunchers = 15;
    private int waitInGameMinutesSeconds = 3;
    private int waitForEventsCount = 5;
    private int neverAgainPeriod = 14;

    /// <summary>
    /// Sets all three dates to today and the launch count to 1, in memory only. It neither reads
    /// nor writes PlayerPrefs, and waitingForEvents and gameUrl stay null.
    /// </summary>
    public RateUsData()
    {
        firstLaunchDate = DateTime.Today;
        currentLaunchDate = DateTime.Today;
        lastLaunchDate = DateTime.Today;
        launchTimes = 1;
    }

    public RateUsData(int rateUsPeriodDays, int rateUsPeriodLaunchers, int waitInGameMinutes, int waitForEventsCount, string[] waitingForEvents, int neverAgainPeriod, string gameUrl)
    {
        currentLaunchDate = DateTime.Today;

        // A stored first-launch date marks a returning install. Dates round-trip as strings
        // through DateTime ToString and Parse, so both calls use the current culture's format.
        if (PlayerPrefs.HasKey("RateUsData :: firstLaunchDate"))
        {
            firstLaunchDate = DateTime.Parse(PlayerPrefs.GetString("RateUsData :: firstLaunchDate"));
            string lastdatestring = PlayerPrefs.GetString("RateUsData :: lastLaunchDate");
            // GetString returns an empty string for a missing key, and in that case the last date
            // falls back to today.
            if (lastdatestring.CompareTo(string.Empty) != 0)
            {
                lastLaunchDate = DateTime.Parse(PlayerPrefs.GetString("RateUsData :: lastLaunchDate"));
            }
            else
            {
                lastLaunchDate = DateTime.Today;
            }
            // Every construction increments the stored count and stores today as the last date.
            // The lastLaunchDate field keeps the previous value, so a last launch three days ago
            // stays readable through LastLaunchDate.
            launchTimes = PlayerPrefs.GetInt("RateUsData :: launchTimes");
            launchTimes++;
            PlayerPrefs.SetInt("RateUsData :: launchTimes", launchTimes);
            PlayerPrefs.SetString("RateUsData :: lastLaunchDate", currentLaunchDate.ToString());
        }
        else
        {
            Reset();
        }
        // Saves for both branches, since Reset by itself saves only when ignorefirstlaunch is
        // true.
        PlayerPrefs.Save();

        this.rateUsPeriodDays = rateUsPeriodDays;
        this.rateUsPeriodLaunchers = rateUsPeriodLaunchers;
        waitInGameMinutesSeconds = waitInGameMinutes;
        this.waitForEventsCount = waitForEventsCount;
        this.waitingForEvents = new RateEvent[waitingForEvents.Length];
        for (int i = 0; i < waitingForEvents.Length; ++i)
        {
            // Enum.Parse here is case-sensitive and throws on a name that is not in RateEvent. For
            // example, "WIN" parses but "win" throws.
            this.waitingForEvents[i] = (RateEvent)Enum.Parse(typeof(RateEvent), waitingForEvents[i]);
        }
        this.neverAgainPeriod = neverAgainPeriod;
        this.gameUrl = gameUrl;
    }

    public string GameUrl
    {
        get
        {
            return gameUrl;
        }
    }

    public DateTime CurrentLaunchDate
    {
        get
        {
            return currentLaunchDate;
        }
    }

    public DateTime LastLaunchDate
    {
        get
        {
            return lastLaunchDate;
        }
    }

    public int RateUsPeriodDays
    {
        get
        {
            return rateUsPeriodDays;
        }
    }

    public int RateUsPeriodLaunchers
    {
        get
        {
            return rateUsPeriodLaunchers;
        }
    }

    public int WaitInGameMinutesSeconds
    {
        get
        {
            return waitInGameMinutesSeconds;
        }
    }

    public int WaitForEventsCount
    {
        get
        {
            return waitForEventsCount;
        }
    }

    public RateEvent[] WaitingForEvents
    {
        get
        {
            return waitingForEvents;
        }
    }

    public int LaunchTimes
    {
        get
        {
            return launchTimes;
        }
    }


    /// <summary>
    /// Restarts counting from today with a launch count of 1. With ignorefirstlaunch the
    /// first-launch date is kept, so the never-again window keeps running from the first install.
    /// </summary>
    public void Reset(bool ignorefirstlaunch = false)
    {
        if (!ignorefirstlaunch)
        {
            firstLaunchDate = DateTime.Today;
        }
        lastLaunchDate = DateTime.Today;
        launchTimes = 1;

        PlayerPrefs.SetString("RateUsData :: firstLaunchDate", firstLaunchDate.ToString());
        PlayerPrefs.SetString("RateUsData :: lastLaunchDate", lastLaunchDate.ToString());
        PlayerPrefs.SetInt("RateUsData :: launchTimes", launchTimes);
        if (ignorefirstlaunch)
        {
            PlayerPrefs.Save();
        }
    }

    public bool CheckForNeverAgainPeriod()
    {
        // TimeSpan.Days counts whole days. For example, a first launch on the 1st and a current
        // launch on the 15th give 14, which meets the default of 14.
        if ((currentLaunchDate - firstLaunchDate).Days >= neverAgainPeriod)
        {
            return true;
        }
        return false;
    }

    public void StopShowRateScreen()
    {
        // Only sets the flag, which reaches disk the next time PlayerPrefs saves.
        PlayerPrefs.SetInt("RateUsData :: StopShowRateScreen", 1);
    }

    public bool AllowToShow()
    {
        // GetInt returns 0 for a missing key, so showing is allowed until StopShowRateScreen has
        // run.
        return PlayerPrefs.GetInt("RateUsData :: StopShowRateScreen") == 0 ? true : false;
    }
}

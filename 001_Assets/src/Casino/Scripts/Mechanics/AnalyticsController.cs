using Firebase.Analytics;

// Hands the game's analytics events on to Firebase Analytics; an event is named "<category>_<id>".
public class AnalyticsController
{
    public static readonly AnalyticsController instance = new AnalyticsController();

    private bool sessionStarted = false;

    public void StartSession()
    {
        if (sessionStarted)
        {
            return;
        }

        sessionStarted = true;
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAppOpen);
    }

    public void LogEvent(string EventCategory, string EventID, Parameter[] parameters)
    {
        FirebaseAnalytics.LogEvent(EventCategory + "_" + EventID, parameters);
    }
}

/*
 * Each helper builds at most one Firebase Parameter array and passes it to AnalyticsController
 * under a fixed category and id.
 */
using Firebase.Analytics;

// The player-journey events the game reports: tutorial steps, logins and store activity.
public static class AnalyticsHelper
{
	public static void LogTutorialStep(FTUEManager.FTUEStates step)
	{
		// The step is sent as its enum name, not its number.
		AnalyticsController.instance.LogEvent("Tutorial", "Step", new Parameter[] { new Parameter("step", step.ToString()) });
	}

	public static void LogLogin()
	{
		// The login type is likewise sent as the enum's name.
		AnalyticsController.instance.LogEvent("Account", "Login", new Parameter[] { new Parameter("loginType", PersistentDataManager.LoginPreference.ToString()) });
	}

	public static void LogWatchStoreAd()
	{
		// This event is sent with no parameters.
		AnalyticsController.instance.LogEvent("Store", "WatchAd", null);
	}

	public static void LogPurchase(string sku)
	{
		AnalyticsController.instance.LogEvent("Store", "Purchase", new Parameter[] { new Parameter("sku", sku) });
	}

	public static void BigSpinPurchased(string item)
	{
		AnalyticsController.instance.LogEvent("Store", "BigSpinPurchased", new Parameter[] { new Parameter("item", item) });
	}
}

/*
 * Throttles commercial-break video ads by real time. ShowIntervalAd shows one only once the
 * configured wait has passed since the last reset, and ResetAdTime restarts that interval.
 */
namespace Casino_BlackJack
{
    public static class IntervalAdController
    {
        private static float LastAdTime = 0;

        public static bool ShowIntervalAd()
        {
            var waitTimeInSeconds = AdsVideoManager.Instance.TimeSecondsGameplayWait;
            // A negative wait turns interval ads off.
            if (waitTimeInSeconds < 0) return false;

            // LastAdTime starts at zero, so the first ad is measured from startup.
            if (UnityEngine.Time.realtimeSinceStartup - LastAdTime >= waitTimeInSeconds)
            {
                ResetAdTime();

                BackendFactory.GetBackendInstance().LogEvent("Ads", "showCommercialBreak");
				CommercialBreakController.Instance.WrapAdCall(() =>
				{
					BackendFactory.GetBackendInstance().ShowVideoAd(null, AdsVideoManager.COMBREAKADS_FRAME_ID);
				});

                return true;
            }

            return false;
        }

        public static void ResetAdTime()
        {
            LastAdTime = UnityEngine.Time.realtimeSinceStartup;
        }
    }
}

/*
 * Counts finished hands in a static counter; on request, it writes and saves the notifications
 * flag in PlayerPrefs once the count reaches a threshold.
 */
using UnityEngine;

namespace Casino_BlackJack
{
    public static class NotificationPromptController
    {
        static int HandCount = 1;

        public static bool ShowNotificationPrompt()
        {
            var handPrompt = 0;

            // HandCount starts at 1 and is only incremented, and the threshold is 0, so the check
            // passes.
            if ( HandCount >= handPrompt)
            {
                PlayerPrefs.SetInt("servernotifications_enabled", 1);
                PlayerPrefs.Save();
                return true;
            }

            return false;
        }

        public static void HandComplete()
        {
            HandCount++;
        }
    }
}

using System;

namespace Casino_BlackJack
{
    // Runs the ad of a commercial break so that an ad that fails never stops the game that asked for it.
    public class CommercialBreakController
    {
        public static readonly CommercialBreakController Instance = new CommercialBreakController();

        public void WrapAdCall(Action adCall)
        {
            if (adCall == null)
            {
                return;
            }

            try
            {
                adCall();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogErrorFormat("CommercialBreakController: the ad call failed: {0}", e.Message);
            }
        }
    }
}

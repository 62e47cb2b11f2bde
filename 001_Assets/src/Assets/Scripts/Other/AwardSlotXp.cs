/*
 * Grants experience for a spin, scaled by the bet's share of the maximum.
 */
using UnityEngine;

public class AwardSlotXp {

    public static void AwardWithAnchor(int totalBet, int maxBet, Vector3 position)
    {
        if(totalBet >= maxBet)
        {
            ExpManager.AddExp(ExpManager.EXP_AMOUNT.SL_SPIN_MAX, position);
        }
        else
        {
            // Integer math: a bet of 40 out of 100 gives value 2.
            ExpManager.AddExp((ExpManager.EXP_AMOUNT)(totalBet * 5 / maxBet), position);
        }
    }
}

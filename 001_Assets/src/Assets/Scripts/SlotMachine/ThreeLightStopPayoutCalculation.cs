/*
 * Combines exactly three payouts into one total; any other count throws InvalidProgramException.
 */
using System;
using UnityEngine;

namespace CallaZa
{
    public class ThreeLightStopPayoutCalculation : MonoBehaviour, MultiplePayoutCalculation
    {
        public int Calculate(int[] payouts)
        {
            if (payouts.Length != 3)
                throw new InvalidProgramException("there must be exactly 3 payouts - this calculates: total = a + b * c");

            // For example, [2, 3, 4] gives (2 + 3) * 4 = 20.
            return (payouts[0] + payouts[1]) * payouts[2];
        }
    }
}

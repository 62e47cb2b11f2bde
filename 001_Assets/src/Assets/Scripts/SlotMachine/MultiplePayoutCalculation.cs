namespace CallaZa
{
    ///<summary>The final payout of several round payouts.</summary>
    public interface MultiplePayoutCalculation
    {
        int Calculate(int[] payouts);
    }
}

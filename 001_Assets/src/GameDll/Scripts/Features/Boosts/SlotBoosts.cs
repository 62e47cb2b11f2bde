/// <summary>
/// Returns the chip amount after BoostManager applies any chips-won boost.
/// </summary>
public class SlotBoosts {
    public static int ApplyChipsWonBoost(int amount) {
        int newAmount = BoostManager.GetBonusValue(amount,Boost.EffectType.CHIPS_WON);
        if(newAmount > 0) {    
        }
        return newAmount;
    }
}

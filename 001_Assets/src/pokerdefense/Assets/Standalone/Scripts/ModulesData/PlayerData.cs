/*
 * Holds a player's balance, VIP points, current winnings and strike count as plain get/set
 * properties. No setter checks its value, so negative numbers are stored as given. Strikes is a
 * long, while the other three counters are ints.
 */
using UnityEngine;

public class PlayerData
{
    private int playerBalance;
    private int vipPoints;
    private int currentWinnings;
    private long strikes;

    public int PlayerBalance
    {
        get
        {
            return playerBalance;
        }

        set
        {
            playerBalance = value;
        }
    }

    public int VipPoints
    {
        get
        {
            return vipPoints;
        }

        set
        {
            vipPoints = value;
        }
    }

    public int CurrentWinnings
    {
        get
        {
            return currentWinnings;
        }

        set
        {
            currentWinnings = value;
        }
    }

    public long Strikes
    {
        get
        {
            return strikes;
        }

        set
        {
            strikes = value;
        }
    }
}

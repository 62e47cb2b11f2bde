/*
 * Keeps the player's balance and VIP points in one scene-wide instance and stores both in
 * PlayerPrefs. LoadData must run before any balance call, because it creates the PlayerData object
 * that the other methods read. It takes values from the stored keys when they exist, or from a
 * start balance otherwise, and writes them back at once. Each accepted balance change notifies
 * OnBalanceChangeEvent and then saves.
 */
using UnityEngine;


public delegate void OnBalanceChange(int NewBalance);

public class PlayerDataController : MonoBehaviour
{
	protected PlayerData playerData;

    public static PlayerDataController Instance;

    public OnBalanceChange OnBalanceChangeEvent;

	public PlayerData PlayerData {
		get { return playerData;}
		set { playerData = value;}
	}

	protected bool isLoaded;
	public bool IsLoaded {
		get {return isLoaded;}
	}

	protected void Awake()
	{
		Instance = this;
	}

    public void LoadDataFromCallback(int startBalance)
    {
        this.LoadData(startBalance);
    }
	/// <summary>
	/// Creates a new PlayerData, so any values loaded earlier, including current winnings, are
	/// replaced. Only the balance key decides which branch runs, and that branch also decides
	/// whether VIP points are read.
	/// </summary>
	public bool LoadData(int startBalance)
	{
		playerData = new PlayerData();
		if (!PlayerPrefs.HasKey("playerData.PlayerBalance")) {
			playerData.PlayerBalance = startBalance;
			playerData.VipPoints = 0;
            

		}
        else 
        {
			playerData.PlayerBalance = PlayerPrefs.GetInt("playerData.PlayerBalance");
			playerData.VipPoints = PlayerPrefs.GetInt("playerData.VipPoints");
		}
        
		// Saving here writes the start balance on the first run, so later launches take the stored
		// branch.
		SaveData();
		isLoaded = true;
		return isLoaded;
	}

	public bool SaveData()
	{
		PlayerPrefs.SetInt("playerData.PlayerBalance", playerData.PlayerBalance);
		PlayerPrefs.SetInt("playerData.VipPoints", playerData.VipPoints);
		PlayerPrefs.Save();
		return true;
	}

    public bool ChangeBalance(int value)
    {
        // Refuses any change that would make the balance negative. For example, a balance of 50
        // with value -80 returns false and nothing changes. A drop to exactly 0 is allowed.
        if (playerData.PlayerBalance + value < 0)
        {
            return false;
        }

        playerData.PlayerBalance += value;

        if(OnBalanceChangeEvent != null)
        {
            OnBalanceChangeEvent(playerData.PlayerBalance);
        }


        SaveData();

        return true;
    }

	protected string GetBalanceString()
	{
		// Groups thousands and always shows at least one digit, so 1234567 becomes 1,234,567 with
		// the current culture's separator.
		return playerData.PlayerBalance.ToString("#,##0");
	}
    
    /// <summary>
    /// Winnings live only in memory, because SaveData writes just the balance and VIP points.
    /// </summary>
    public int GetWinnings() {
        return playerData.CurrentWinnings;
    }

    public void SetWinnings(int val) {
        playerData.CurrentWinnings = val;
    }

    public void AddBalance(int amount, Transform ChipPosition = null)
    {
        ChangeBalance(amount);
    }

    public void SubtractBalance(int amount)
    {
        // The amount is negated, so a negative amount raises the balance.
        ChangeBalance(-amount);
    }

    public int GetCurrentBalance()
    {
        return PlayerData.PlayerBalance;
    }
}

using UnityEngine;

public class LevelReward
{
    public int ChipReward { get; set; }
    public int FriendBonus { get; set; }

    public string[] Games { get; set; }    // list of games unlocked
    public string[] Charms { get; set; }    // List of Charms for each awarded game
    public string[] UnlockedCharms { get; set; }    // List of unlocked charms
} 

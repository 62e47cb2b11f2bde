// The daily free-chips reward.
public static class DailyChipScreen
{
	// Seconds a player waits between two free-chip rewards.
	public const int MaxRewardTime = 24 * 60 * 60;
}

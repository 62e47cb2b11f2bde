/// <summary>
/// Holds the save-data blob ID and the key strings of its values, as read-only statics.
/// </summary>
public class SaveDataKeys
{
	public static readonly string BlobID = "SaveData";
	public static readonly string freeChipsTimeKey = "freeChipsTime";
	public static readonly string lastRewardKey = "lastReward";
	public static readonly string rebuyCountKey = "rebuyCount";
	public static readonly string bustoutTimeKey = "bustoutTime";
}

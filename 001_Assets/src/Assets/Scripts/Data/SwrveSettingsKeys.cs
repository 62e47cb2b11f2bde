/// <summary>
/// Holds only a blob ID, as a read-only static string.
/// </summary>
public class SwrveSettingsKeys
{
	public static readonly string BlobID = "SwrveSettings";
}

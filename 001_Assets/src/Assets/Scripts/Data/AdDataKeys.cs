/// <summary>
/// Holds the ad data blob ID and its banner-ads-enabled key.
/// </summary>
public class AdDataKeys
{
	public static readonly string BlobID = "AdData";
	public static readonly string BannerAdsEnabledKey = "bannerAdsEnabled";
}

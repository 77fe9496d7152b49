// Stand-in for the AdBuddiz ads SDK (AdBuddizBinding): no ad is ever ready.
public class AdBuddizBinding
{
	public static void SetAndroidPublisherKey(string publisherKey) { }
	public static void SetIOSPublisherKey(string publisherKey) { }
	public static void CacheAds() { }
	public static bool IsReadyToShowAd() { return false; }
	public static void ShowAd() { }
}

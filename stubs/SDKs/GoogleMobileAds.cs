// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): a banner only remembers whether it is shown.
namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		bool shown;
		bool destroyed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		public void LoadAd(AdRequest request) { }
		public void Show() { shown = !destroyed; }
		public void Hide() { shown = false; }
		public void Destroy() { shown = false; destroyed = true; }
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Bottom }

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}
}

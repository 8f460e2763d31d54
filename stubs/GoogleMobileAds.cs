// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api) and for UnityEngine.Advertisements: ads that
// show nothing and only keep whether they were loaded and shown; not the plugins.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Bottom = 1 }

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class BannerView
	{
		bool loaded;
		// Host side: whether the banner is showing.
		public bool isShown;
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() => loaded;
		public void Show() { isShown = true; }
		public void Hide() { isShown = false; }
		public void Destroy() { loaded = isShown = false; }
	}

	public class InterstitialAd
	{
		bool loaded;
		public bool isShown;
		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() => loaded;
		public void Show() { if (loaded) isShown = true; }
		public void Destroy() { loaded = isShown = false; }
	}
}

namespace UnityEngine.Advertisements
{
	public static class Advertisement { }
}

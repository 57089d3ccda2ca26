// Stand-in of the parts of the Google Mobile Ads plugin that the copied files name and do not hold:
// the request, size and position types, the custom native ad, and the client factory that
// MobileAds finds by name. No ad service is reached: the client does nothing.
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	public class AdRequest { }
	public class AdSize { }
	public enum AdPosition { Top, Bottom }
	public class CustomNativeTemplateAd { }
}

namespace GoogleMobileAds
{
	public class GoogleMobileAdsClientFactory
	{
		public static IMobileAdsClient MobileAdsInstance() { return new MobileAdsClient(); }

		public class MobileAdsClient : IMobileAdsClient
		{
			public void Initialize(string appId) { }
		}
	}
}

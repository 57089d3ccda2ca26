using System;
using System.Reflection;
using GoogleMobileAds.Common;
namespace GoogleMobileAds.Api
{
    using UnityEngine;

    /// <summary>
    /// Monetize for free easily and drive your revenue with Google Mobile Ads.
    /// </summary>
    public class MobileAds
    {
        /// <summary>
        /// Built once when the static fields initialise, before Initialize can run.
        /// </summary>
        private static readonly IMobileAdsClient client = MobileAds.GetMobileAdsClient();
        /// <summary>
        /// This should be called before any other call to this plugin. Can be called only once.
        /// </summary>
        public static void Initialize(string appId)
        {
            client.Initialize(appId);
        }
        /// <summary>
        /// Gets the platform-specific MobileAdsClient instance.
        /// </summary>
        private static IMobileAdsClient GetMobileAdsClient()
        {
            // The factory is found by name in Assembly-CSharp. If it is absent, GetType returns
            // null and GetMethod throws, so static initialisation fails.
            Type googleMobileAdsClientFactory = Type.GetType("GoogleMobileAds.GoogleMobileAdsClientFactory,Assembly-CSharp");
            MethodInfo method = googleMobileAdsClientFactory.GetMethod("MobileAdsInstance",
                BindingFlags.Static | BindingFlags.Public);
            // The target is null because MobileAdsInstance is static.
            return (IMobileAdsClient)method.Invoke(null, null);
        }
    }
}

using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// <c>CustomNativeEventArgs</c> class that contains the <c>CustomNativeTemplateAd</c> asset
    /// dispatched during a custom native ad event.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the Custom Native ad.
        /// </summary>
        /// <value>The object containing the Custom Native ad from which this event was dispatched.</value>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}

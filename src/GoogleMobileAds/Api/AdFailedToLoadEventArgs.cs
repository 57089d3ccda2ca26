using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// <c>AdFailedToLoadEventArgs</c> class that contains the message of the error.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the message that comes with the error.
        /// </summary>
        public string Message { get; set; }
    }
}

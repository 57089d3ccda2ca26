using System.Collections.Generic;
namespace GoogleMobileAds.Api.Mediation
{
    /// <summary>
    /// Interface for mediation extras, the extra settings associated with the ad
    /// network adapter. A platform-specific class that extends this class is
    /// instantiated and added to <c>AdRequest</c> to receive the parameters.
    /// </summary>
    public abstract class MediationExtras
    {
        /// <summary>
        /// Gets the name of the Android object that represents this mediation
        /// settings
        /// </summary>
        public abstract string AndroidMediationExtraBuilderClassName { get; }

        /// <summary>
        /// Gets the name of the iOS object that represents this mediation
        /// settings
        /// </summary>
        public abstract string IOSMediationExtraBuilderClassName { get; }

        /// <summary>
        /// Gets and Sets the extras for mediation network.
        /// </summary>
        public Dictionary<string, string> Extras { get; protected set; }
    }
}

using System;

namespace GoogleMobileAds.Api {
  /// <summary>
  /// Represents a reward given to a user. Also used in server-side verifcation.
  /// </summary>
  public class Reward : EventArgs {
    /// <summary>
    /// Gets the type of the reward.
    /// </summary>
    public string Type { get; set; }

    /// <summary>
    /// Gets the amount of the reward.
    /// </summary>
    public double Amount { get; set; }
  }
}

// Stand-in of the AppLovin SDK's Unity plugin. No ad network is reached: a rewarded ad or a preloaded
// interstitial is loaded at once, and showing it sends the plugin's events to the listener object
// through SendMessage.
using UnityEngine;

public static class AppLovin
{
	static string listener;
	static bool rewardedLoaded, interstitialLoaded;

	public static void InitializeSdk() { }
	public static void PreloadInterstitial() { interstitialLoaded = true; }
	public static bool HasPreloadedInterstitial() { return interstitialLoaded; }

	public static void LoadRewardedInterstitial()
	{
		rewardedLoaded = true;
		Send("LOADEDREWARDED");
	}

	public static void SetUnityAdListener(string gameObjectName)
	{
		listener = gameObjectName;
		if (rewardedLoaded) Send("LOADEDREWARDED");
	}

	public static bool IsIncentInterstitialReady() { return rewardedLoaded; }

	/// <summary>The user watches the ad to its end: the reward is approved, then the ad is hidden.</summary>
	public static void ShowRewardedInterstitial()
	{
		rewardedLoaded = false;
		Send("REWARDAPPROVEDINFO|1|coin");
		Send("HIDDENREWARDED");
	}

	public static void ShowInterstitial()
	{
		interstitialLoaded = false;
		Send("HIDDENINTER");
	}

	static void Send(string ev)
	{
		var go = listener == null ? null : GameObject.Find(listener);
		if (go != null) go.SendMessage("onAppLovinEventReceived", ev);
	}
}

using System;
using UnityEngine;
using CalbeTia.Object;

namespace CalbeTia.Net {
    public class AppLovinManager : SingletonMonoBehaviour<AppLovinManager> {


		public static RewardStatus status = RewardStatus.NONE;

		private bool isInitialize = false;

		public event EventHandler OnAfterRewarded;

		public event EventHandler OnAfterClosed;

		/// <summary>
		/// Only the first call takes effect; the flag is set after the SDK calls, so an exception
		/// in them leaves it unset.
		/// </summary>
		public void Initialize(string objName) {
			if (AppLovinManager.Instance.isInitialize) return;
			// AppLovin SDK initization.
			AppLovin.InitializeSdk ();

			// Preload an interstitial ad.
			AppLovin.PreloadInterstitial ();

			AppLovin.LoadRewardedInterstitial ();

			// Set the default GameObject to notify for ad events.
			AppLovin.SetUnityAdListener (objName);

			isInitialize = true;
		}

		/// <summary>
		/// Returns false when no rewarded ad is loaded; OnAfterRewarded must be subscribed first or
		/// this throws.
		/// </summary>
		public bool PlayAds() {
			if (AppLovinManager.Instance.OnAfterRewarded == null) {
				throw new UnityException("Not Setting Ads AfterAction");
			}
			if (AppLovin.IsIncentInterstitialReady ()) {
				// A rewarded ad is currently available, display it.
				AppLovin.ShowRewardedInterstitial ();
            }
            else {
				Debug.LogFormat("NotPreload Interstitial");
				return false;
                // No ad is currently available.
            }
			return true;
        }



		/// <summary>
		/// Returns false when no interstitial is preloaded; OnAfterRewarded must be subscribed first
		/// or this throws.
		/// </summary>
		public bool PlayNonRewardedInterstitial() {
            if (AppLovinManager.Instance.OnAfterRewarded == null) {
                throw new UnityException("Not Setting Ads AfterAction");
            }
            if (AppLovin.HasPreloadedInterstitial ()) {
                // An ad is currently available, display it.
                AppLovin.ShowInterstitial();
            }
            else {
				Debug.LogFormat("NotPreload Interstitial");
				return false;
                // No ad is currently available.
            }
			return true;
		}

        private void onAppLovinEventReceived( string eventStr )
        {
            Debug.Log( "eventStr:" + eventStr);

            // Handlers are cleared after one firing, so callers must subscribe again for each ad.
            if (eventStr.Contains("REWARDAPPROVEDINFO")) {
                // Ad has been fully watched and reward should be granted.
                if (AppLovinManager.Instance.OnAfterRewarded != null) AppLovinManager.Instance.OnAfterRewarded(this, new EventArgs());
                AppLovinManager.Instance.OnAfterRewarded = null;
            }else if (eventStr.Contains("HIDDENREWARDED")) {
				// Reloads after each close so the next call to PlayAds can find an ad ready.
				status = RewardStatus.SUCCESS;
				// Reloading for next view.
                AppLovin.LoadRewardedInterstitial();
                if (AppLovinManager.Instance.OnAfterClosed != null) AppLovinManager.Instance.OnAfterClosed(this, new EventArgs());
                AppLovinManager.Instance.OnAfterClosed = null;
            }else if (eventStr.Contains("LOADEDREWARDED")) {
				status = RewardStatus.READY;
            }else if (eventStr.Contains("FAILED") || eventStr.Contains("TIMEOUT")) {
				Debug.Log("case failed");
				status = RewardStatus.FAILED;
            }
        }
    }
}

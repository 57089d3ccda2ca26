/*
 * Shows a Unity Ads video and passes its outcome to callbacks given by the caller. ShowRewardedAd
 * stores the three callbacks in fields. It then either shows the placement with HandleShowResult
 * as the result callback or, when the placement is not ready, calls the failure callback at once.
 * HandleShowResult reads those fields when the result arrives, so a second call made before then
 * replaces the first call's callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using CalbeTia.Object;
using CalbeTia;

public class Ads
{
	public const string GAME_ID = "YOUR_UNITY_ADS_GAME_ID";
	private const string PLACEMENT_ID_VIDEO = "video";
	private const string PLACEMENT_ID_REWARDED_VIDEO = "rewardedVideo";

	private Action onFinished;
	private Action onSkipped;
	private Action onFailed;


	public Ads()
	{
		
	}

	public void ShowRewardedAd( bool isSkippable, Action onFinishedCallback, Action onFailedCallback = null, Action onSkippedCallback = null )
	{
		this.onFinished = onFinishedCallback;
		this.onSkipped = onSkippedCallback;
		this.onFailed = onFailedCallback;

		string placementId = isSkippable ? PLACEMENT_ID_VIDEO : PLACEMENT_ID_REWARDED_VIDEO;

		if(Advertisement.IsReady(placementId))
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show(placementId, options);
		}
		else
		{
			Debug.logger.Log("The ad was not ready state.");

			if(this.onFailed != null)
			{
				this.onFailed();
			}
		}
	}
	private void HandleShowResult (ShowResult result)
	{
		// Each callback is null-checked, so a caller may leave out the skip and fail callbacks.
		switch (result)
		{
			case ShowResult.Finished:
				Debug.logger.Log ("The ad was successfully shown.");
				if(this.onFinished != null)
				{
					this.onFinished();
				}
				break;
			case ShowResult.Skipped:
				Debug.logger.Log ("The ad was skipped before reaching the end.");
				if(this.onSkipped != null)
				{
					this.onSkipped();
				}
				break;
			case ShowResult.Failed:
				Debug.logger.LogError ("Ads.HandleShowResult", "The ad failed to be shown.");
				if(this.onFailed != null)
				{
					this.onFailed();
				}
				break;
		}
	}
}

/*
 * Handles the three buttons of the review prompt. Each button stores a review status in the global
 * user data, saves it and unloads the Review scene. No Thanks and Rate both set VIEWOFF, and Later
 * sets LATEVIEW. Rate also opens the store page.
 */
using CalbeTia;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Net;
using UnityEngine;
using UnityEngine.UI;

public class ReviewController : ControllerBase<NullModel, ReviewView>
{
	private GameObject reviewView;
	public override void Initialize()
	{
		Find("ReviewNoThanksButton").GetComponent<Button>().onClick.AddListener(OnClickReviewNoThanksButton);
		Find("ReviewLaterButton").GetComponent<Button>().onClick.AddListener(OnClickReviewLaterButton);
		Find("ReviewRateThisAppButton").GetComponent<Button>().onClick.AddListener(OnClickReviewRateThisAppButton);
		reviewView = Find("ReviewDialog");
	}

	private void OnClickReviewNoThanksButton()
	{
		UserData.global.reviewStatus = ReviewStatuses.VIEWOFF;
		UserData.SaveGlobal();
		SceneManager.UnloadScene("Review");
	}

	private void OnClickReviewLaterButton()
	{
		UserData.global.reviewStatus = ReviewStatuses.LATEVIEW;
		UserData.SaveGlobal();
		SceneManager.UnloadScene("Review");
	}

	private void OnClickReviewRateThisAppButton()
	{
		UserData.global.reviewStatus = ReviewStatuses.VIEWOFF;

		// The store page is addressed by this build's bundle identifier.
		string storeUrl = "market://details?id=" + UnityEngine.Application.bundleIdentifier;
		UnityEngine.Application.OpenURL(storeUrl);

		UserData.SaveGlobal();
		SceneManager.UnloadScene("Review");
	}
}

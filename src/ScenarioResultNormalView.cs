/*
 * Drives the per-chapter result screen. Initialize loads the chapter background, with a different
 * next-button sprite for the prologue, collects three buttons and fills the story gauge.
 * ShowResultView shows either the next-scenario button or the add-money and ad-reward pair.
 * OnChangeButtonImage swaps the add-money sprite and hides the ad button once the daily ad count
 * is reached with no reset due.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CalbeTia;
using CalbeTia.Net;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.MasterEx;

public class ScenarioResultNormalView : ViewBase
{
    private List<GameObject> normalList;
    /// <summary>
    /// Daily cap compared against UserData.global.adsViewCount.
    /// </summary>
    private int dailyViewLimit = 3;

    public ScenarioResultNormalView()
    {

    }

    public override void Initialize()
    {
        // The prologue uses id 0, and D2 pads the id, so chapter 3 becomes background_03.
        var id = ScenarioResultNormalModel.isPrologue ? 0 : ScenarioResultBaseModel.chapterId;

        var assetName = string.Format("ui/scenarioresult_background/background_{0:D2}", id);
        var spriteName = string.Format("Background_{0:D2}", id);
        Find("BackgroundNormal").GetComponent<Image>().sprite = AssetBundleManager.LoadAsset<Sprite>(assetName, spriteName);

        if (ScenarioResultNormalModel.isPrologue)
        {
            Find("NextScenarioButton").GetComponent<Image>().sprite = AssetBundleManager.LoadAsset<Sprite>("ui/scenarioresult", "ReadNextStoryPrologueButton");
        }

        // The order is fixed: 0 is next, 1 is add story money, 2 is the ad reward; other methods
        // index by position.
        normalList = new List<GameObject>();
        normalList.Add(Find("NextScenarioButton"));
        normalList.Add(Find("AddStoryMoneyButton"));
        normalList.Add(Find("AddMoneyRewardButton"));

        // 獲得ストーリーメダル
        if (!ScenarioResultNormalModel.isPrologue) { SetStoryGauge(); }
    }

    public override void OnInitView(SystemLanguage lang)
    {
        if (!ScenarioResultNormalModel.isPrologue) { SetStoryGauge(); }
    }

    public void SetStoryGauge()
    {
        // Point i lights when ticket >= i, so 3 tickets light points 1 to 3, zero or fewer light
        // none, and above 5 all light.
        for (var i = 1; i <= 5; ++i)
        {
            Find(string.Format("StoryPoint{0}", i)).GetComponent<Image>().enabled = (UserData.global.ticket >= i);
        }
    }

    public void ShowResultView(bool isTicketRemaining)
    {
        // The prologue always offers the next button regardless of tickets.
        if (isTicketRemaining || ScenarioResultNormalModel.isPrologue)
        {
            normalList[0].SetActive(true);
            normalList[1].SetActive(false);
            normalList[2].SetActive(false);
        }
        else
        {
            normalList[0].SetActive(false);
            normalList[1].SetActive(true);
            normalList[2].SetActive(true);
        }
    }

    /// <summary>
    /// Only VIEWTYPE.NORMAL results fill the next-chapter text, formatting the localized template
    /// with the chapter text and title in the current language.
    /// </summary>
    public void SetNextScenario(NextScenarioInfo info)
    {
        // ノーマルストーリーならnextstory表示
        if (ScenarioResultBaseModel.resultType == VIEWTYPE.NORMAL)
        {
            var nextText = Find("NextChapterText").GetComponent<Text>();
            var storyData = Story.Get(info.charId, info.storyId, info.chapterId);
            var chapterData = Chapter.Get(info.charId, info.storyId, info.chapterId, info.sectionId);
            nextText.text = string.Format(
                Localization.GetText(ScenarioResult.ID_NEXT_CHAPTER),
                storyData.ChapterText(UserData.global.currentLanguage),
                chapterData.Title(UserData.global.currentLanguage)
            );
        }
    }

    public void OnChangeButtonImage()
    {
        // With no tickets and no money left, the add button switches to the purchase sprite.
        if (UserData.global.ticket <= 0 && UserData.global.money <= 0)
        {
            normalList[1].GetComponent<Image>().sprite = AssetBundleManager.LoadAsset<Sprite>("ui/scenarioresult", "PurchaseMoneyButton");
        }
        else
        {
            normalList[1].GetComponent<Image>().sprite = AssetBundleManager.LoadAsset<Sprite>("ui/scenarioresult", "AddStoryMoneyButton");
        }

        // Thanks to short-circuiting, IsActiveAdsButton (and its count reset) runs only once the
        // cap is reached; this method only hides the button and never re-shows it.
        if (UserData.global.adsViewCount >= dailyViewLimit && !IsActiveAdsButton())
        {
            normalList[2].SetActive(false);
        }
    }

    /// <summary>
    /// adsViewTime holds DateTime ticks, and 0 means no view has been recorded yet.
    /// </summary>
    private bool IsActiveAdsButton()
    {
        if (UserData.global.adsViewTime == 0)
        {
            return true;
        }

        var lastTime = new DateTime(UserData.global.adsViewTime);
        var currentTime = NTP.utcTime;
        Debug.Log("currentTime:" + currentTime + " lastTime:" + lastTime);

        // A time is never earlier than its own day's midnight, so resetTime always advances to the
        // next midnight: a last view at 15:30 gives a reset at 00:00 the following day.
        var resetTime = new DateTime(lastTime.Year, lastTime.Month, lastTime.Day, 0, 0, 0);
        if (lastTime >= resetTime)
        {
            resetTime = resetTime.AddDays(1.0);
        }

        Debug.Log("nextResetTime:" + resetTime);

        // Once the current NTP time reaches that midnight, the daily count is zeroed and the
        // button stays active.
        if (lastTime < resetTime && resetTime <= currentTime)
        {
            UserData.global.adsViewCount = 0;
            return true;
        }

        return false;
    }
}

/*
 * Builds the chapter's list of section buttons and handles the two ways into a section: spending
 * tickets to play an unlocked one, or spending currency to unlock one through a confirmation
 * dialog. viewSectionList checks the section titles from ChapterSelectModel against the saved
 * progress in UserData.game to mark each button disabled, playable or buyable, and wires its click
 * to OnChapterBtnClick. A buy click stores the section in targetSectionId and opens the exchange
 * dialog. The dialog's Yes handler reads that field, pays, saves and rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;
using CalbeTia;
using UnityEngine.UI;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine.MasterEx;
using UnityEngine.SceneManagement;

public class ChapterSelectView : ViewBase
{
    GameObject btnPrefab;
    GameObject exchangeView;
    /// <summary>
    /// Section chosen for purchase; set by OnChapterBtnClick and read by OnExchangeYesButtonClick,
    /// so the Yes button depends on a buy click having come first.
    /// </summary>
    int targetSectionId;

    public ChapterSelectView()
    {
    }

    public override void Initialize()
    {
        Find("ExchangeYesButton").GetComponent<Button>().onClick.AddListener(OnExchangeYesButtonClick);
        Find("ExchangeNoButton").GetComponent<Button>().onClick.AddListener(OnExchangeNoButtonClick);
        exchangeView = Find("ExchangeDialog");
        exchangeView.SetActive(false);

        viewSectionList();
    }

    private void viewSectionList()
    {
        var dict = ChapterSelectModel.getChapterList();
        // Passing the key and flag as parameters gives each listener the values of its own button
        // rather than values shared across the loop.
        var AddBtnFunction = new System.Action<Button, int, bool>((Button btn, int no, bool needbuy) =>
        {
            btn.onClick.AddListener(() => 
            {
                OnChapterBtnClick(no, needbuy);
            });
        });

        var bgSprite = AssetBundleManager.LoadAsset<Sprite>("ui/scenarioprogress", "storymenu");

        btnPrefab = AssetBundleManager.LoadAsset<GameObject>("ui/common", "StoryButton");
        var content = Find("Content").GetComponent<RectTransform>();
        // Removes the buttons of an earlier build, since this method runs again after each
        // purchase.
        foreach (Transform child in content.transform)
        {
            Object.Destroy(child.gameObject);
        }

        var chapterdata = UserData.game.character[ChapterSelectModel.charId].Story(ChapterSelectModel.storyId).Chapter(ChapterSelectModel.chapterId);
        // Highest section number the player has a saved entry for in this chapter; it sets how far
        // the buy option reaches.
        var maxsectionId = GetMaxSectionId(chapterdata.section.Keys);

        foreach (var pair in dict)
        {
            // Keys of four or more digits are cut to their first two, so 1203 gives section number
            // 12 while 7 stays 7; GetMaxSectionId applies the same rule.
            var snum = pair.Key.ToString().Length >= 4 ? int.Parse(pair.Key.ToString().Substring(0, 2)) : pair.Key;

            GameObject inst = Object.Instantiate(btnPrefab);
            Transform tr = inst.transform;
            tr.SetParent(content, false);

            inst.GetComponentInChildren<Image>().sprite = bgSprite;
            Text text = inst.GetComponentInChildren<Text>();
            text.text = pair.Value;

            bool clickable = true;
            var needbuy = false;
            // A section is playable only when its saved progress is COMPLETE; missing or
            // unfinished ones start disabled.
            if (false == chapterdata.section.ContainsKey(pair.Key))
            {
                clickable = false;
            }
            else
            {
                SectionData section = chapterdata.section[pair.Key];
                clickable = section.GetProgressStatus() == ScenarioProgress.COMPLETE;
            }
            // Worked case: saved keys 1001 and 1101 give a max of 11, so an unsaved 1002 (number
            // 10) becomes a buy button while 1201 (number 12) stays disabled.
            if (false == clickable)
            {
                if (snum <= maxsectionId)
                {
                    clickable = true;
                    needbuy = true;
                }
            }
            inst.GetComponent<Button>().interactable = clickable;

            AddBtnFunction(inst.GetComponent<Button>(), pair.Key, needbuy);
        }
    }

    void OnChapterBtnClick(int no, bool needbuy)
    {
        // Cleared on every click so that a play click leaves no stale purchase target.
        targetSectionId = 0;
        if (needbuy)
        {
            targetSectionId = no;
            ChapterInfo ci = Chapter.Get(ChapterSelectModel.charId, ChapterSelectModel.storyId, ChapterSelectModel.chapterId, targetSectionId);

            exchangeView.GetComponentInChildren<Text>(true).text = string.Format(Localization.GetText(ChapterSelect.ID_CONFIRM), ci.needCurrency);
            exchangeView.SetActive(true);
        }
        else
        {
            ChapterInfo ci = Chapter.Get(ChapterSelectModel.charId, ChapterSelectModel.storyId, ChapterSelectModel.chapterId, no);
            // With 2 tickets and a cost of 3 the difference is -1, so the player is told and
            // nothing is spent.
            if (UserData.global.ticket - ci.needTicket < 0)
            {
                CommonDialogView.ShowOKDialog("Not Much tickets.");
            }
            else
            {
                // Tickets are deducted and saved before the scene change, and the header is
                // redrawn with the new count.
                UserData.global.ticket -= ci.needTicket;
                UserData.SaveGlobal();
                RefreshHeader();

                // The chosen section is copied into ScenarioMainModel before the load, with
                // scenarioLine reset to 0.
                ScenarioMainModel.charId = ChapterSelectModel.charId;
                ScenarioMainModel.storyId = ChapterSelectModel.storyId;
                ScenarioMainModel.chapterId = ChapterSelectModel.chapterId;
                ScenarioMainModel.sectionId = no;
                ScenarioMainModel.scenarioLine = 0;

                CalbeTia.SceneManager.LoadScene("ScenarioMain", LoadSceneMode.Single);
            }
        }
    }

    void OnExchangeYesButtonClick()
    {
        ChapterInfo ci = Chapter.Get(ChapterSelectModel.charId, ChapterSelectModel.storyId, ChapterSelectModel.chapterId, targetSectionId);
        if (UserData.global.money < ci.needCurrency)
        {
            CommonDialogView.ShowOKDialog("You have not currency enough.");
        }
        else
        {
            // The section table of this chapter, where the unlock below writes.
            var sections = UserData.game.Character(ChapterSelectModel.charId).Story(ChapterSelectModel.storyId).Chapter(ChapterSelectModel.chapterId).section;
            if (sections.ContainsKey(targetSectionId) 
                && sections[targetSectionId].GetProgressStatus() == ScenarioProgress.COMPLETE)
            {
                CommonDialogView.ShowOKDialog("Your target section is already opened.");
            }
            else
            {
                // Money lives in the global data and the section in the game slot: both are
                // saved.
                UserData.global.money -= ci.needCurrency;
                SectionData data = UserData.game.Character(ChapterSelectModel.charId).Story(ChapterSelectModel.storyId).Chapter(ChapterSelectModel.chapterId).Section(targetSectionId);
                // Marking the section COMPLETE is what makes the rebuilt list show it as a plain
                // playable button.
                data.status = ScenarioProgress.COMPLETE;

                // Game data goes to slot 0, the same slot that UserData.Save writes by default.
                CalbeTia.NovelEngine.UserDataManager.SaveGame(0, UserData.game);
                UserData.SaveGlobal();

                RefreshHeader();

                exchangeView.SetActive(false);
                CommonDialogView.ShowOKDialog("Section has been opened.");
                viewSectionList();
            }
        }
    }

    void OnExchangeNoButtonClick()
    {
        exchangeView.SetActive(false);
    }

    void RefreshHeader()
    {
        var sceneMain = CalbeTia.SceneManager.GetSceneMain("HeaderMenu");
        if (sceneMain == null) { return; }
        var view = (HeaderMenuView)sceneMain.view;
        view.RefreshHeader();
    }

    private int GetMaxSectionId(IEnumerable<int> target)
    {
        // Starts at 0, which is also the result when the chapter has no saved sections; keys 1001
        // and 1203 give 12.
        var retNo = 0;
        foreach (var sectionId in target)
        {
            var snum = sectionId.ToString().Length >= 4 ? int.Parse(sectionId.ToString().Substring(0, 2)) : sectionId;
            if (retNo < snum)
            {
                retNo = snum;
            }
        }
        return retNo;
    }
}

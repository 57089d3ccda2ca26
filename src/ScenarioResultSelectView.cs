/*
 * Shows the scenario result choice screen: it loads the background, keeps three buttons in a
 * fixed-order list and fills friendliness figures from two delegates the caller must assign.
 * ShowFriendlyView compares a required value with the current total and shows either the first
 * button alone or the other two.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CalbeTia;
using CalbeTia.NovelEngine;

public class ScenarioResultSelectView : ViewBase
{
    /// <summary>
    /// Returns the current total; both methods call it, so it must be set before either runs.
    /// </summary>
    public System.Func<int> GetFriendlyDelegate;

    /// <summary>
    /// Called with true for the happy route's requirement and false for the normal one.
    /// </summary>
    public System.Func<bool, int> GetRouteFriendlyDelegate;

    private List<GameObject> selectList;

    public ScenarioResultSelectView()
    {
    }

    /// <summary>
    /// Initialize
    /// </summary>
    public override void Initialize()
    {
        var backgroundPath = "ui/scenarioresult_background/background_select";
        var spriteName = "Background_select";

        var backgroundImage = Find("BackgroundSelect").GetComponent<Image>();
        backgroundImage.sprite = AssetBundleManager.LoadAsset<Sprite>(backgroundPath, spriteName);

        selectList = new List<GameObject>();
        // Order matters: ShowFriendlyView treats index 0 as the friendliness button and 1 and 2 as
        // the alternatives, so Initialize must run first.
        selectList.Add(Find("HappyScenarioButton"));
        selectList.Add(Find("AddStoryMoneySelectButton"));
        selectList.Add(Find("AddMoneyRewardSelectButton"));
    }

    /// <summary>
    /// Textに親愛度の値を代入
    /// </summary>
    public void SetFriendlyText()
    {
        // 親愛度取得
        var totalFriendlyPoint = GetFriendlyDelegate.Invoke();

        // Textに親愛度を格納
        var currentFriendlyHR = Find("currentFriendlyHR").GetComponent<Text>();
        var currentFriendlyNR = Find("currentFriendlyNR").GetComponent<Text>();
        currentFriendlyHR.text = totalFriendlyPoint.ToString();
        // Both texts show the same total.
        currentFriendlyNR.text = totalFriendlyPoint.ToString();

        var happyNeedFriendly = Find("HappyNeedFriendly").GetComponent<Text>();
        var normalNeedFriendly = Find("NormalNeedFriendly").GetComponent<Text>();
        happyNeedFriendly.text = GetRouteFriendlyDelegate.Invoke(true).ToString();
        normalNeedFriendly.text = GetRouteFriendlyDelegate.Invoke(false).ToString();
    }

    /// <summary>
    /// 親愛度シナリオのボタン表示判定
    /// </summary>
    /// <param name="need"></param>
    public void ShowFriendlyView(int need)
    {
        // 親愛度取得
        var totalFriendlyPoint = GetFriendlyDelegate.Invoke();

        // Equal counts as enough: with a need of 50 and a total of 50, the first button shows and
        // the other two hide.
        if (need > totalFriendlyPoint)
        {
            // 親愛度が足りない場合、親愛度シナリオボタン非表示
            selectList[0].SetActive(false);
            selectList[1].SetActive(true);
            selectList[2].SetActive(true);
        }
        else
        {
            // 親愛度が足りてるのでシナリオボタン表示
            selectList[0].SetActive(true);
            selectList[1].SetActive(false);
            selectList[2].SetActive(false);
        }

    }
}

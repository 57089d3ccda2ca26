/*
 * Drives the ending-choice result screen: Initialize loads the ending background and groups each
 * ending's buttons, SetFriendlyText writes the current friendly value and each ending's
 * requirement into labels, and ShowFriendlyView toggles the button groups by comparing
 * requirements with the current value. Both values come from caller-assigned delegates. Initialize
 * must run before ShowFriendlyView, since that is where the button groups are built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CalbeTia;

public class ScenarioResultEndingView : ViewBase
{
    /// <summary>
    /// Both delegates start null and must be assigned before SetFriendlyText or ShowFriendlyView,
    /// which invoke them without checking.
    /// </summary>
    public Func<EndingType, int> GetEndingFriendlyDelegate = null;
    public Func<int> GetFriendlyDelegate = null;

    /// <summary>
    /// One array per ending in the order super happy, happy, normal, so index i pairs with needs[i]
    /// in ShowFriendlyView.
    /// </summary>
    private List<GameObject[]> endingList;

    public ScenarioResultEndingView()
    {

    }

    public override void Initialize()
    {
        var assetName = "ui/scenarioresult_background/background_ending";
        var spriteName = "Background_ending";
        Find("BackgroundEnding").GetComponent<Image>().sprite = AssetBundleManager.LoadAsset<Sprite>(assetName, spriteName);

        endingList = new List<GameObject[]>();
        // Three-element groups hold the ending button first, followed by two buttons shown only
        // while the requirement is unmet.
        endingList.Add(new GameObject[] { Find("SuperHappyEndButton"), Find("AddStoryMoneySuperButton"), Find("AddMoneyRewardSuperButton") });
        endingList.Add(new GameObject[] { Find("HappyEndButton"), Find("AddStoryMoneyEndButton"), Find("AddMoneyRewardEndButton") });
        endingList.Add(new GameObject[] { Find("NormalEndButton") });
    }

    /// <summary>
    /// The same current value goes into all three ending panels.
    /// </summary>
    public void SetFriendlyText()
    {
        var friendly = GetFriendlyDelegate();
        Find("currentFriendlySHE").GetComponent<Text>().text = friendly.ToString();
        Find("currentFriendlyHE").GetComponent<Text>().text = friendly.ToString();
        Find("currentFriendlyNE").GetComponent<Text>().text = friendly.ToString();

        Find("SuperHappyEndNeedFriendly").GetComponent<Text>().text = GetEndingFriendlyDelegate(EndingType.SUPER_HAPPY).ToString();
        Find("HappyEndNeedFriendly").GetComponent<Text>().text = GetEndingFriendlyDelegate(EndingType.HAPPY).ToString();
        Find("NormalEndNeedFriendly").GetComponent<Text>().text = GetEndingFriendlyDelegate(EndingType.NORMAL).ToString();
    }

    /// <summary>
    /// needs may hold at most three entries, or endingList[i] goes out of range. For example, with
    /// a current value of 40 and needs {80, 50, 20}, the first two groups hide their ending buttons
    /// and show the other two buttons, while the normal ending button is shown.
    /// </summary>
    public void ShowFriendlyView(int[] needs)
    {
        var currentFriendly = GetFriendlyDelegate();
        for (var i = 0; i < needs.Length; ++i)
        {
            var need = needs[i];
            var objList = endingList[i];

            // A single-button group, such as the normal ending, only toggles its ending button.
            if (objList.Length == 3)
            {
                // A requirement equal to the current value counts as reached.
                if (need > currentFriendly)
                {
                    objList[0].SetActive(false);
                    objList[1].SetActive(true);
                    objList[2].SetActive(true);
                }
                else
                {
                    objList[0].SetActive(true);
                    objList[1].SetActive(false);
                    objList[2].SetActive(false);
                }
            }
            else
            {
                if (need > currentFriendly)
                {
                    objList[0].SetActive(false);
                }
                else
                {
                    objList[0].SetActive(true);
                }
            }
        }
    }
}

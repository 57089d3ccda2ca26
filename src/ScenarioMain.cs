/*
 * Holds localization text ids, each built from the UI prefix, a hyphen and a four-digit number.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ScenarioMain
{
    private const string UI = "1002";

    /// <summary>
    /// 名前設定 注意通知 1002-0001
    /// "1002"は"ScenarioMain.UI"であり、"0001"はジャンル1上から1番目を意味します
    /// </summary>
    public static string ID_NAME_NOTICE = UI + "-" + "0001";
}

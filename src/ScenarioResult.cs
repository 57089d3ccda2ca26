/*
 * Localization text keys for the scenario result screen, each a shared prefix plus a four-digit
 * suffix.
 */
using UnityEngine;

using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.MasterEx;

public class ScenarioResult
{
    private const string UI = "1003-";

    public static string ID_AFFECTION = UI + "0001";
    public static string ID_NEXT_CHAPTER = UI + "0002";
}

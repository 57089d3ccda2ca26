/*
 * Keeps the list of visited screen names for hardware back navigation in a singleton. Push appends
 * a name and then drops repeats, and Distinct keeps the first occurrence: Home, Gallery plus Home
 * stays Home, Gallery. Pop first removes trailing entries equal to the current view and then
 * returns the last remaining one without removing it, or Home if the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CalbeTia.Object;

/// <summary>
/// 画面変遷履歴を保持する（HardwareBackに対応するため）
/// </summary>
public class ScreenHistory : SingletonObject<ScreenHistory> {
	protected List<string> prevScreenNameList { get; set; }
    /// <summary>
    /// Shared with SceneMain, which sets it on each scene load and passes it to Pop.
    /// </summary>
    public static string currentViewName { get; set; }

    public ScreenHistory() {
		prevScreenNameList = new List<string>();
	}

	private static bool logging  = false;
	private static void Log(string message)
	{
		if (logging) UnityEngine.Debug.logger.Log("ScreenHistory", message);
	}

	/// <summary>
	/// 一つ戻ったViewNameを返却する
	/// </summary>
	/// <returns>一つ前or指定なし</returns>
	/// <param name="currentViewName">戻り先にしたいViewName</param>
	public static string Pop(string currentViewName)
	{
		// Returned when the history is empty after trimming.
		var backViewName = "Home";
		checkSameViewName(currentViewName);
		if(I.prevScreenNameList.Count - 1 >= 0)
		{
			// Example: history Home, Gallery with current view Gallery. Gallery is trimmed and
			// Home is returned, and Home stays in the list.
			backViewName = I.prevScreenNameList[I.prevScreenNameList.Count-1];
		}
		Log("backViewName: "+backViewName);
		return backViewName;
	}

	/// <summary>
	/// 現在のViewNameと同じであれば再帰で、リフレッシュする
	/// </summary>
	/// <param name="viewName">検索文字列</param>
	private static void checkSameViewName(string viewName)
	{
		Log("checking SameViewName");
		if(I.prevScreenNameList.Count-1 >= 0)
		{
			if(I.prevScreenNameList[I.prevScreenNameList.Count-1] == viewName)
			{
				// Removes one matching tail entry and checks again, so the recursion stops at an
				// empty list or a different name.
				I.prevScreenNameList.RemoveAt(I.prevScreenNameList.Count-1);
				checkSameViewName(viewName);
			}
		}
		else
		{
			Log("checkedSameViewName");
			return;
		}
	}

	/// <summary>
	/// 画面遷移で呼び出す ビューネームを保存する
	/// Distinct で既に入っている場合は、追加しない
	/// </summary>
	/// <param name="viewName">View name.</param>
	public void Push(string viewName)
	{
		I.prevScreenNameList.Add(viewName);
		var distinctList = I.prevScreenNameList.Distinct();
		// The deduplicated list replaces the old one.
		I.prevScreenNameList = distinctList.ToList();
		Log("addScreenName: "+viewName);
		Log("ScreenNameListCount: "+I.prevScreenNameList.Count);
		for (int i = 0; i < I.prevScreenNameList.Count; i++) {
			Log("ScreenNameList: "+I.prevScreenNameList[i]);
		}
	}

	/// <summary>
	/// リストリセットし、はじめから
	/// </summary>
	public void Reset()
	{
		// A new empty list is assigned, so after Reset Pop returns Home until screens are pushed
		// again.
		I.prevScreenNameList = new List<string>();
		Log("screen history reset");
	}
}

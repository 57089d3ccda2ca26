using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using CalbeTia;
using CalbeTia.Net;
using CalbeTia.NovelEngine.Data;

/// <summary>
/// ログインボーナスClass
/// </summary>
public class LoginBonus
{
	/// <summary>
	/// ログインボーナスリセット
	/// </summary>
	/// <returns><c>true</c>, if reset was ised, <c>false</c> otherwise.</returns>
	/// <param name="lastPlayStartTime">Last play start time.</param>
	/// <param name="currentTime">Current time.</param>
	public static bool IsReset(DateTime lastPlayStartTime, DateTime currentTime)
	{
		// The reset point is midnight on the 1st of the month after lastPlayStartTime. A last play
		// on the 20th at 15:00 resets at 00:00 on the 1st of the next month. AddMonths rolls
		// December over into January of the next year.
		DateTime nextMonthDate = lastPlayStartTime.AddMonths(1);
		DateTime lastResetDate = new DateTime(nextMonthDate.Year, nextMonthDate.Month, 1, 0, 0, 0);
		return (lastPlayStartTime < lastResetDate && lastResetDate <= currentTime);
	}

	/// <summary>
	/// ログインボーナス発生チェック
	/// </summary>
	/// <returns><c>true</c>, if login bonus was ised, <c>false</c> otherwise.</returns>
	/// <param name="lastPlayStartTime">Last play start time.</param>
	/// <param name="currentTime">Current time.</param>
	public static bool IsLoginBonus(DateTime lastPlayStartTime, DateTime currentTime)
	{
		// The bonus boundary is midnight after the day of lastPlayStartTime. A play at 23:59
		// followed by a check at 00:00 gives true, while a second check on the same day gives
		// false.
		DateTime nextDayDate = lastPlayStartTime.AddDays(1);
		DateTime lastResetDate = new DateTime(nextDayDate.Year, nextDayDate.Month, nextDayDate.Day, 0, 0, 0);
		return (lastPlayStartTime < lastResetDate && lastResetDate <= currentTime);
	}
	/// <summary>
	/// ログインボーナスカウントゲット
	/// </summary>
	/// <returns>The current login bonus.</returns>
	public static int GetCurrentLoginBonus()
	{
		// Progress wraps every MAX_LOGIN_BONUS (28) days, so 28 maps to 0 and 30 maps to 2.
		return UserData.global.loginBonusProgress % LoginBonusData.MAX_LOGIN_BONUS;
	}

	/// <summary>
	/// ログインボーナス獲得し、シーン移動する
	/// </summary>
	/// <returns>The login bonus.</returns>
	/// <param name="coroutineOwner">Coroutine owner.</param>
	public static IEnumerator GetLoginBonus(MonoBehaviour coroutineOwner)
	{
		// Waits for the NTP request so that NTP.utcTime is filled before it is read below.
		yield return coroutineOwner.StartCoroutine(NTP.GETUTCTime());

		DateTime lastPlayStartTime = new DateTime(UserData.global.lastPlayStartTime);
		DateTime currentTime = new DateTime(NTP.utcTime.Ticks);

		if (IsLoginBonus(lastPlayStartTime, currentTime))
		{
			Debug.Log("move LoginBonus");
			SceneManager.LoadScene("LoginBonus", false, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}

		// Stored whether or not a bonus was shown, so the next check measures from this start.
		UserData.global.lastPlayStartTime = NTP.utcTime.Ticks;
		UserData.SaveGlobal();
	}
}

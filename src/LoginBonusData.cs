using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ログインボーナスClass
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/LoginBonusData")]
public class LoginBonusData : ScriptableObject
{
	/// <summary>
	/// 最高ログイン回数
	/// </summary>
	public const int MAX_LOGIN_BONUS = 28;

	/// <summary>
	/// 日ごとのログインボーナスリスト
	/// </summary>
	public List<Bonus> bonus;

	/// <summary>
	/// Serializable so that Unity shows each entry in the asset inspector and saves it there.
	/// GetCurrentLoginBonus uses MAX_LOGIN_BONUS as the cycle length.
	/// </summary>
	[System.Serializable]
	public class Bonus
	{
		/// <summary>
		/// アイテムID
		/// </summary>
		public int itemId;
		/// <summary>
		/// 個数
		/// </summary>
		public int amount;
	}
}

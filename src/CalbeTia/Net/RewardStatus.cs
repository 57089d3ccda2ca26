using UnityEngine;

namespace CalbeTia.Net {
	public enum  RewardStatus
	{
		/// <summary>
		/// SUCCESS is 0, so an unassigned RewardStatus field reads as SUCCESS.
		/// </summary>
		SUCCESS,	// 成功
		FAILED,		// 失敗
		NONE,		// 未取得
		READY,		// 広告読み込み済み
	}
}

using UnityEngine;

namespace CalbeTia.Trasition {
	/// <summary>
	/// スリット遷移方向
	/// </summary>
	public enum SlitDirection {
		/// <summary>
		/// Right is 0, so an unset SlitDirection field selects Right.
		/// </summary>
		Right = 0,	// 右
		Left,		// 左
	};
}

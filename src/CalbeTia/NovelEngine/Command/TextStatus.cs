using UnityEngine;

namespace CalbeTia.NovelEngine.Command {
	/// <summary>
	/// テキスト出力状態
	/// </summary>
	internal enum TextStatus {
		/// <summary>
		/// Numbered from 1, so a default value of 0 matches no member.
		/// </summary>
		STOP = 1,
		PLAY,
	}
	
}

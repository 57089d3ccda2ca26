namespace CalbeTia.NovelEngine {
	/// <summary>
	/// キャラクター更新種別
	/// </summary>
	internal enum CharacterUpdateType {
		/// <summary>
		/// Numbered from 1, so a default value of 0 matches no member.
		/// </summary>
		FADE	= 1,
		MOVE,
		MOVE2,
	}
}

namespace CalbeTia.NovelEngine {
	/// <summary>
	/// シナリオ再生モード
	/// </summary>
	public enum PlayMode {
		/// <summary>
		/// Numbered from 1, so a default value of 0 matches no member.
		/// </summary>
		NORMAL	= 1,
		FORWARD,
		REWIND,
		SKIP,
		AUTO,
	}
}

namespace CalbeTia.Input {
	/// <summary>
	/// スライドの方向数
	/// </summary>
	public enum SlideTouchWay {
		/// <summary>
		/// Each value equals its direction count, so casting to int gives the count.
		/// </summary>
		WAY_4 = 4,
		WAY_8 = 8,

	}
}

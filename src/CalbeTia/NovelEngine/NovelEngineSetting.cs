namespace CalbeTia.NovelEngine{
	/// <summary>
	/// スクリプト戦の設定クラスです
	/// </summary>
	public class NovelEngineSetting
	{
		/// <summary>
		/// Unit is seconds per message step during auto play.
		/// </summary>
		public static float autoPlaySpeed = 0.1f; // オート時のメッセージ速度は0.1s
		public static float autoAnimationRate = 5f; // 5倍速
	}
}

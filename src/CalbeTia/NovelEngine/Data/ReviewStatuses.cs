/// <summary>
/// レビュー状態用興業型定義
/// </summary>
namespace CalbeTia.NovelEngine.Data {
	/// <summary>
	/// Values run 0 to 3 in order, and INIT is an unset field's default.
	/// </summary>
	public enum ReviewStatuses {
		INIT	= 0,	// 「観る」既読制御
		VIEWON , 		// 実質OFF
		VIEWOFF,		// 実質ON
		LATEVIEW,		// 遅れて視聴
	}

}

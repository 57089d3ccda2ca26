/// <summary>
/// ビュータイプ
/// </summary>
public enum VIEWTYPE {

	/// <summary>
	/// プロローグ
	/// </summary>
	PROLOGUE,

	/// <summary>
	/// 通常
	/// </summary>
	NORMAL,

	/// <summary>
	/// セレクタ
	/// </summary>
	SELECT,

	/// <summary>
	/// エンディング
	/// </summary>
	ENDING,
}

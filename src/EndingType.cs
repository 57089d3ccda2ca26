/// <summary>
/// エンディングタイプ
/// </summary>
public enum EndingType
{
	/// <summary>
	/// 通常
	/// </summary>
	NORMAL,
	
	/// <summary>
	/// ハッピーエンド
	/// </summary>
	HAPPY,
	
	/// <summary>
	/// スーパーハッピーエンド
	/// </summary>
	SUPER_HAPPY,
}

/// <summary>
/// Monoのマーシャリングをするためのクラス
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute {
	/// <summary>
	/// The type argument is taken but dropped; the body keeps nothing.
	/// </summary>
	public MonoPInvokeCallbackAttribute (System.Type type) {}
}

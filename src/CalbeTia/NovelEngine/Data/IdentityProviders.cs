namespace CalbeTia.NovelEngine.Data {
	/// <summary>
	/// 認証プロバイダ
	/// </summary>
	public enum IdentityProviders {
		/// <summary>
		/// None is 0, so an unset field means no provider is linked.
		/// </summary>
		None		= 0,
		Twitter,
		Facebook,
		Google,
	}
}

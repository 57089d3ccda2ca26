namespace CalbeTia.NovelEngine.Data {
	/// <summary>
	/// シリアライズ可能なシナリオデータ
	/// </summary>
	public interface ISerializableScenarioData<T> {
		/// <summary>
		/// Returns the identifying key; each implementer chooses the key type T.
		/// </summary>
		T GetPrimaryKey();
	}
}

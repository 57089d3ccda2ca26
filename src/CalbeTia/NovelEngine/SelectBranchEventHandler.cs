namespace CalbeTia.NovelEngine {
	/// <summary>
	/// ブランチ選択イベントハンドラ
	/// </summary>
	public delegate void SelectBranchEventHandler(object sender, SelectBranchEventArgs e);
}

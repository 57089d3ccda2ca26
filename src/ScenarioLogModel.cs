using CalbeTia;
using CalbeTia.NovelEngine;

/// <summary>
/// ScenarioLogModelクラス
/// </summary>
public class ScenarioLogModel : ModelBase {
	/// <summary>
	/// 行数
	/// </summary>
    public static int line;
}

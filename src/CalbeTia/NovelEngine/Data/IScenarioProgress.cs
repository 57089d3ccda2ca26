/*
 * Lets an object report how far its scenario has progressed, as a ScenarioProgress value.
 */
namespace CalbeTia.NovelEngine.Data {
	/// <summary>
	/// シナリオ進行状況を取得するインターフェース
	/// </summary>
	public interface IScenarioProgress {
		ScenarioProgress GetProgressStatus();
	}
}

using System;
using System.Collections.Generic;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.UI;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine.MasterEx;
using UnityEngine;

/// <summary>
/// ScenarioMainModelクラス
/// </summary>
public class ScenarioMainModel : ModelBase {
	
	/// <summary>
	/// テストフラグ
	/// </summary>
	public static bool debug = false;
	/// <summary>
	/// キャラクターID
	/// </summary>
	/// <value>The char identifier.</value>
	public static int charId;
	/// <summary>
	/// ストーリーID
	/// </summary>
	/// <value>The story identifier.</value>
	public static int storyId;
	/// <summary>
	/// チャプタID
	/// </summary>
	/// <value>The chapter identifier.</value>
	public static int chapterId;
	/// <summary>
	/// セクションId
	/// </summary>
	/// <value>The section identifier.</value>
	public static int sectionId;
	/// <summary>
	/// 行数
	/// </summary>
	/// <value>The scenario line.</value>
	public static int scenarioLine;
	/// <summary>
	/// シナリオデータ
	/// </summary>
	public static List<string[]> scenarioData;

	/// <summary>
	/// ScenarioMainModelクラス
	/// </summary>
	public ScenarioMainModel() {
	}

	/// <summary>
	/// シナリオ取得
	/// </summary>
	/// <returns>The scenario data.</returns>
	public static List<string[]> LoadScenario() {
		// The debug flag reads the bundled "scenario_test" TSV instead of master data.
		if (debug) {
			var res = Resources.Load<TextAsset>("scenario_test");
			return Util.ParseTSV(res.text);
		}
		return CalbeTia.NovelEngine.MasterEx.Scenario.Load(charId, storyId, chapterId, sectionId);
	}

	/// <summary>
	/// 最初のシナリオをセットする
	/// </summary>
	public static void SetPrologue() {
		// The prologue is identified by charId 0, which isPrologue relies on. Other models map 0
		// to 1, so this value must not pass through their constructors.
		charId = 0;
		storyId = 1;
		chapterId = 1;
		sectionId = 1;
		scenarioLine = 0;
	}

	/// <summary>
	/// 最初のシナリオの場合、true
	/// </summary>
	/// <value><c>true</c> if is prologue; otherwise, <c>false</c>.</value>
	public static bool isPrologue { get {
		return ((charId == 0) && (storyId == 1) && (chapterId == 1) && (sectionId == 1));
	} }

	/// <summary>
	/// シナリオの進捗状態
	/// </summary>
	public static void Save() {
		var context = NovelManager.Instance.context;
		var data = UserData.game;

		data.latestCharId = context.charId;
		// The slot is read from the dictionary, updated, and assigned back further down.
		var slot = data.character[context.charId];
		slot.charId = context.charId;
		slot.storyId = context.storyId;
		slot.chapterId = context.chapterId;
		slot.sectionId = context.sectionId;

		// Records the line before the current one, clamped at 0. currentLine 0 or 1 gives 0, and 5
		// gives 4.
		context.AddReadLine((context.currentLine - 1) < 0 ? 0 : context.currentLine - 1);
		// A completed scenario stores its last line (totalLine - 1). Otherwise the same clamped
		// value as above is stored.
		slot.line = (context.isComplete) ? context.totalLine - 1 : ((context.currentLine - 1) < 0 ? 0 : context.currentLine - 1);
		data.character[context.charId] = slot;

		// Progress is always written to save slot 0.
		UserDataManager.SaveGame(0, data);
	}

	/// <summary>
	/// フレンドリーを取得する
	/// </summary>
	/// <returns>The friendly.</returns>
	public int GetFriendly() {
		return UserData.game.Character(charId).Story(storyId).GetFriendly();
	}

	/// <summary>
	/// 進捗状態更新
	/// </summary>
	/// <param name="status">Status.</param>
	public void SetProgressStatus(ScenarioProgress status) {
		UserData.game.Character(charId).Story(storyId).Chapter(chapterId).Section(sectionId).status = status;
	}

	/// <summary>
	/// 進捗状態確認
	/// </summary>
	/// <returns>The progress status.</returns>
	public ScenarioProgress GetProgressStatus() {
		// 進捗状態
		return UserData.game.Character(charId).Story(storyId).Chapter(chapterId).Section(sectionId).status;
	}

	/// <summary>
	/// Currents the directory.
	/// </summary>
	/// <returns>The directory.</returns>
	private static string CurrentDirectory() {
		return System.Environment.CurrentDirectory;
	}

	/// <summary>
	/// Names の文字数をチェックし、条件を満たしていた場合はTrueを返す
	/// </summary>
	/// <returns><c>true</c>, if name was validated, <c>false</c> otherwise.</returns>
	/// <param name="names">Names.</param>
	public bool ValidateName(string[] names)
	{
		// Each name is trimmed and must then be 2 to 8 characters long, inclusive. A null entry
		// fails, " ab " passes as "ab", and an empty array returns true.
		var result = true;
		foreach(var name in names)
		{
			var tmpName = name;
			if(name != null)
			{
				tmpName = name.Trim();
			}
			if(tmpName == null || tmpName.Length < 2 || tmpName.Length > 8)
			{
				result = false;
				break;
			}
		}
		return result;
	}
}

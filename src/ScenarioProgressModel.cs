using System;
using System.Collections.Generic;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine.MasterEx;

/// <summary>
/// 指定したキャラ・ストーリーのシナリオの進捗状況を取得するための中継モデル。
/// </summary>
public class ScenarioProgressModel : ModelBase {

	/// <summary>
	/// キャラクターID
	/// </summary>
	/// <value>The char identifier.</value>
	public static int charId { get; set; }
	/// <summary>
	/// ストーリーId
	/// </summary>
	/// <value>The story identifier.</value>
	public static int storyId { get; set; }

	/// <summary>
	/// Initializes a new instance of the ScenarioProgressModel class.
	/// </summary>
	public ScenarioProgressModel() {
		// Unset (0) ids fall back to 1. Static values set by earlier screens are kept.
		charId = (charId == 0) ? 1 : charId;
		storyId = (storyId == 0) ? 1 : storyId;
	}

	/// <summary>
	/// ストーリーリストを取得する
	/// </summary>
	/// <returns>The story list.</returns>
	public static Dictionary<int,string> getStoryList() {
		var baseData = Master.LoadStory(charId, storyId);
		var storyList = new Dictionary<int,string>();

		foreach(var data in baseData) {
			// Column 0 is the story id and column 3 its description. Add throws on a duplicate id.
			var id = int.Parse(data[0]);
			// '|' marks a line break in master text, so "a|b" becomes "a", a CRLF, then "b".
			var description = data[3].Replace("|", "\r\n");

			storyList.Add(id, description);
		}

		return storyList;
	}
}

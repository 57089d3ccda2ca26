using System.Collections.Generic;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.UI;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine.MasterEx;

/// <summary>
/// ChapterSelectModelクラス
/// </summary>
public class ChapterSelectModel : ModelBase {

	/// <summary>
	/// キャラクターID
	/// </summary>
	/// <value>The char identifier.</value>
	public static int charId { get; set; }
	/// <summary>
	/// ストーリーID
	/// </summary>
	/// <value>The story identifier.</value>
	public static int storyId { get; set; }
	/// <summary>
	/// チャプターID
	/// </summary>
	/// <value>The chapter identifier.</value>
	public static int chapterId { get; set; }

	/// <summary>
	/// Initializes a new instance of the ChapterSelectModel class.
	/// </summary>
	public ChapterSelectModel() {
		// 0 is the int default, so an unset id falls back to 1. The fields are static, so a
		// nonzero id set by an earlier screen is kept.
		charId = (charId == 0) ? 1 : charId;
		storyId = (storyId == 0) ? 1 : storyId;
		chapterId = (chapterId == 0) ? 1 : chapterId;
	}

	/// <summary>
	/// チャプターリストゲット
	/// </summary>
	/// <returns>The chapter list.</returns>
	public static Dictionary<int,string> getChapterList() {
		var baseData = Chapter.Load(charId, storyId, chapterId);
		var chapterList = new Dictionary<int,string>();

		for(var i = 0; i < baseData.Count; i++) {
			var row = baseData[i];
			// The first column of each row must be a numeric section id, because int.Parse throws
			// otherwise.
			var sectionId = int.Parse(row[0]);

			var chapterInfo = Chapter.Get(charId, storyId, chapterId, sectionId);
			// Add throws if two rows carry the same section id.
			chapterList.Add(sectionId, chapterInfo.Title(UserData.global.mainLanguage));
		}

		return chapterList;
	}
}

using System;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.UI;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine.MasterEx;
using UnityEngine;

public struct NextScenarioInfo {
	public int charId;
	public int storyId;
	public int chapterId;
	public int sectionId;

	public NextScenarioInfo(int charId, int storyId, int chapterId, int sectionId) {
		this.charId = charId;
		this.storyId = storyId;
		this.chapterId = chapterId;
		this.sectionId = sectionId;
	}
}

/// <summary>
/// Scenario Result Default Model.
/// </summary>
public class ScenarioResultBaseModel : ModelBase {
	/// <summary>
	/// Result Screen Type.
	/// </summary>
	public static VIEWTYPE resultType = VIEWTYPE.NORMAL;

	/// <summary>
	/// CharacterID.
	/// </summary>
	public static int charId;
	/// <summary>
	/// StoryID.
	/// </summary>
	public static int storyId;
	/// <summary>
	/// ChapterID.
	/// </summary>
	public static int chapterId;
	/// <summary>
	/// SectionID.
	/// </summary>
	public static int sectionId;
	/// <summary>
	/// NextSectionID.
	/// </summary>
	public static int nextSectionId;
	/// <summary>
	/// UppedFriendly.
	/// </summary>
	public static int uppedFriendly;

	/// <summary>
	/// constructor.
	/// </summary>
	public ScenarioResultBaseModel() {
		// charId is not defaulted here, so 0 (the prologue) reaches GetNextScenarioInfo as it is.
		storyId = (storyId == 0) ? 1 : storyId;
		chapterId = (chapterId == 0) ? 1 : chapterId;
		uppedFriendly = (uppedFriendly == 0) ? 0 : uppedFriendly;
	}

	/// <summary>
	/// Get Friendly.
	/// </summary>
	/// <returns>The friendly.</returns>
	public int GetFriendly() {
		return UserData.game.Character(charId).Story(storyId).GetFriendly();
	}

	/// <summary>
	/// NextScenario Get.
	/// </summary>
	/// <returns>The next info.</returns>
	public NextScenarioInfo GetNextScenarioInfo() {
		int nextCharId = charId;
		int nextChapterId = 0;
		int nextSectionId = 0;
		// nextSectionId 0 marks a normal end. Any other value is a branch inside the same chapter.
		if (ScenarioResultBaseModel.nextSectionId == 0) {
			// 通常エンド
			nextCharId = ((nextCharId == 0) ? 1 : nextCharId);
			// This reads the flag on ScenarioResultNormalModel, not ScenarioMainModel.isPrologue.
			if (ScenarioResultNormalModel.isPrologue) {
				// チュートリアルのみ Maria の次はちゃんと配布ストーリーに
				nextChapterId = 1;
			} else {
				// 次のシナリオ情報だけ取得する
				var story = Story.Get(nextCharId, storyId, chapterId);
				// The story picks the next chapter from the current friendly value.
				nextChapterId = story.Next(GetFriendly());
			}
			// A normal end always starts the next chapter at section 1.
			nextSectionId = 1;
		} else {
			// 分岐エンド
			nextChapterId = chapterId;
			nextSectionId = ScenarioResultBaseModel.nextSectionId;
		}
		// storyId is carried over unchanged in both cases.
		return new NextScenarioInfo(nextCharId, storyId, nextChapterId, nextSectionId);
	}
}

/// <summary>
/// ハッピー、ノーマル、バッドをあつかうクラス
/// </summary>
public class ScenarioResultEndingModel : ScenarioResultBaseModel {
	/// <summary>
	/// constructor.
	/// </summary>
	public ScenarioResultEndingModel() {
	}

	/// <summary>
	/// Gets the next friendly.
	/// </summary>
	/// <returns>The next friendly.</returns>
	public int GetNextEndingFriendly(EndingType type) {
		var nextFriendly = 0;
        
		// Story取得
		var story = Story.Get(charId, storyId, chapterId);

		// Needs at least three next entries so that each EndingType index exists among the
		// conditions.
		if (story.GetNextCount() < 3) {
			throw new UnityException("not found condition.");
		}
		// 秘密ストーリーを除く
		var conditions = story.conditions.Split('|');

		// ハッピー、ノーマル、バッドを取得
		var findCondition = conditions[(int)type];
		// Conditions are '|'-separated and each starts with the friendly value before '/'. With
		// "10/a|20/b|30/c", index 1 gives "20/b", which returns 20.
		var friendly = findCondition.Split('/');

		// Int変換して返す
		nextFriendly = int.Parse(friendly[0]);

		return nextFriendly;
	}
}

/// <summary>
/// 通常終了をあつかうクラス
/// </summary>
public class ScenarioResultNormalModel : ScenarioResultBaseModel {

	/// <summary>
	/// 配布以外のシナリオの場合
	/// </summary>
	/// <value><c>true</c> if is prologue; otherwise, <c>false</c>.</value>
	public static bool isPrologue = false;

	/// <summary>
	/// constructor.
	/// </summary>
	public ScenarioResultNormalModel() {
	}
}

/// <summary>
/// 選択肢終了をあつかうクラス
/// </summary>
public class ScenarioResultSelectModel : ScenarioResultBaseModel {
	/// <summary>
	/// constructor.
	/// </summary>
	public ScenarioResultSelectModel() {
	}

	/// <summary>
	/// ハッピー、ノーマルのNextフレンドリーを取得する
	/// </summary>
	/// <returns>The next friendly.</returns>
	/// <param name="isHappy">If set to <c>true</c> is happy.</param>
	public int GetNextRouteFriendly(bool isHappy) {
		var nextFriendly = 0;

		// Chapter取得
		var chapter = Chapter.Get(charId, storyId, chapterId, sectionId);

		// Only the happy route requires two entries. The normal route reads conditions[0] without
		// this check.
		if (chapter.GetNextCount() < 2 && isHappy) {
			throw new UnityException("not found condition.");
		}

		// 秘密ストーリーを除く
		var conditions = chapter.conditions.Split('|');

		// ハッピー、ノーマル、バッドを取得
		var findCondition = (isHappy) ? conditions[1] : conditions[0];

		// Int変換して返す
		var friendly = findCondition.Split('/');
		nextFriendly = int.Parse(friendly[0]);

		return nextFriendly;
	}
}

/*
 * Holds the script command names that CommandFactory uses as dictionary keys and that commands
 * return from CreateRewindCommand. A script line's first field must equal one of these strings
 * exactly, including its Japanese text, or Create turns it into a Null command. Changing a value
 * changes which script text is recognised.
 */
namespace CalbeTia.NovelEngine
{
	/// <summary>
	/// CommandTag
	/// </summary>
	class CommandTag
	{
		/// <summary>
		/// Matching is plain ordinal string equality, so any extra space or different character
		/// form in a script makes the tag unknown.
		/// </summary>
		public const string TEXT = "テキスト";
		public const string TEXT2 = "テキスト2";
		public const string NAMEPLATE = "ネームプレート";
		public const string BGMPLAY = "BGM再生";
		public const string BGMSTOP = "BGM停止";
		public const string SEPLAY = "SE再生";
		public const string SESTOP = "SE停止";
		public const string BGSHOW = "背景表示";
		public const string BGHIDE = "背景非表示";
		public const string STEELSHOW = "スチル表示";
		public const string STEELHIDE = "スチル非表示";
		public const string BRANCHMENU = "分岐";
		public const string BRANCHCANCEL = "分岐キャンセル";
		public const string BRANCHJUMP = "分岐ジャンプ";
		public const string FRIENDLYJUMP = "親密度ジャンプ";
		public const string JUMP = "ジャンプ";
		public const string JUMP2 = "ジャンプ2";
		public const string LABEL = "ラベル";
		public const string CHARSHOW = "キャラクター表示";
		public const string CHARHIDE = "キャラクター非表示";
		public const string CHARUPDATE = "キャラクター更新";
		public const string RAINSTART = "雨表示";
		public const string RAINSTOP = "雨非表示";
		public const string FIRESTART = "炎表示";
		public const string FIRESTOP = "炎非表示";
		public const string SNOWSTART = "雪表示";
		public const string SNOWSTOP = "雪非表示";
		public const string CUTINSHOW = "カットイン表示";
		public const string CUTINHIDE = "カットイン非表示";
		public const string SHEETSHOW = "シート表示";
		public const string SHEETHIDE = "シート非表示";
		public const string SHEETUPDATE = "シート更新";
		public const string TRANSITION001 = "トランジション001";
		public const string TRANSITION002 = "トランジション002";
		public const string TRANSITION003 = "トランジション003";
		public const string UISHOW = "UI表示";
		public const string UIHIDE = "UI非表示";
		/// <summary>
		/// Create substitutes this tag for comment lines and unknown commands.
		/// </summary>
		public const string NULL = "NULL";
		public const string WAIT = "ウェイト";
		public const string NAMEINPUT = "名前入力";
	}
}

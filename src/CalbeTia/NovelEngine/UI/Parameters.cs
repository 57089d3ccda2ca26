namespace CalbeTia.NovelEngine.UI
{
	/// <summary>
	/// テキスト行の列番号
	/// A text line is "tag, speaker, text" (TextBase.Validate: one text column per language), so
	/// PLACE is the column the message is written to; a line with neither hides the UI frame.
	/// </summary>
	public enum Parameters
	{
		COMMAND = 0,
		CHARACTER = 1,
		PLACE = 2,
	}
}

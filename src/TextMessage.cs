/*
 * Before a text message, shows the UI frame unless both the place and the character parameters are
 * empty, in which case the frame is hidden.
 */
using UnityEngine;
using CalbeTia.NovelEngine.Command;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.UI;
using CalbeTia.Object;

public class TextMessage : TextBase
{
	///<summary>実行前</summary>
	public override void PreExecute(CalbeTia.NovelEngine.PlayMode mode)
	{
		if (parameters[(int)Parameters.PLACE] == string.Empty &&
			parameters[(int)Parameters.CHARACTER] == string.Empty)
		{
			NovelManager.I.ShowUIFrame(false);
		}
		else
		{
			NovelManager.I.ShowUIFrame(true);
		}
	}
}

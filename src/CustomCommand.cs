using System.Collections.Generic;
using CalbeTia.NovelEngine;

/// <summary>
/// ゲーム固有のコマンド
/// </summary>
public class CustomCommand
{
	/// <summary>
	/// Like CommandTag, these strings are the literal first field of each script line.
	/// </summary>
	public const string SCROLLIMAGESHOW = "スクロール画像表示";
	public const string SCROLLIMAGEHIDE = "スクロール画像非表示";
	public const string SCROLLIMAGEUPDATE = "スクロール画像更新";
	public const string TEXTMESSAGE = "テキストメッセージ";

	/// <summary>
	/// ゲーム固有のコマンドを CommandFactory に登録する
	/// </summary>
	public static void Initialize()
	{
		var list = new Dictionary<string, string>();
		list.Add(SCROLLIMAGESHOW, 		typeof(ScrollImageShow).ToString());
		list.Add(SCROLLIMAGEHIDE, 		typeof(ScrollImageHide).ToString());
		list.Add(SCROLLIMAGEUPDATE, 	typeof(ScrollImageUpdate).ToString());
		list.Add(TEXTMESSAGE, 			typeof(TextMessage).ToString());

		foreach(var pair in list)
		{
			// The command list lives for the whole process and this runs on every scene load,
			// so a tag that is already registered is left as it is.
			if(!CommandFactory.Has(pair.Key))
			{
				CommandFactory.Register(pair.Key, pair.Value);
			}
		}
	}
}

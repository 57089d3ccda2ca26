/*
 * Two EventArgs carriers: one holds a continue flag for a finished command, the other holds the
 * rows produced by a preload. Each value is set only in its constructor.
 */
using System;
using System.Collections.Generic;

namespace CalbeTia.NovelEngine
{
	/// <summary>
	/// 引数が増えたときわかりにくくなるのでeventArgsクラスでやっときました
	/// </summary>
	public class CommandCompleteEventArgs : EventArgs
	{
		public bool isContinue { get; private set; }
		
		public CommandCompleteEventArgs (bool isContinue)
		{
			this.isContinue = isContinue;
		}
	}



	/// <summary>
	/// Commandでは引数が「２個しかないので・・・」
	/// </summary>
	public class PreloadCompleteEventArgs : EventArgs
	{
		public List<string[]> data { get; private set; }
		
		public PreloadCompleteEventArgs (List<string[]> data)
		{
			this.data = data;
		}
	}
}

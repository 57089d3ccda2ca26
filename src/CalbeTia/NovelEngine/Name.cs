/*
 * Looks up localized speaker names from the "name" table in the "data" bundle. The table is loaded
 * on first use and cached in a static field. Unknown ids and unsupported languages log an error
 * and fall back instead of throwing.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using CalbeTia;
using CalbeTia.Object;
using CalbeTia.Text;
using CalbeTia.UI;

namespace CalbeTia.NovelEngine{
	public class Name
	{
		static protected Dictionary<string, string[]> masterData;
		
		
		static void LoadData()
		{
			if(masterData == null){ // データが存在しない
                masterData = Loader.IndexedTab("data", "name", 0);
			}
		}
		
		
		public static string GetText(string textId, SystemLanguage lang)
		{
			LoadData();
			if (!masterData.ContainsKey (textId)) {
				DebugUtil.LogError (string.Format("not found textId. textId={0},lang={1}", textId, lang));
				// The id itself is returned, so a missing entry shows as its raw id.
				return textId;
			}
			var index = Localization.LangToIndex(lang);
			if (masterData [textId].Length <= index) {
				DebugUtil.LogError (string.Format("unsupported language. textId={0},lang={1}", textId, lang));
				index = 1;
			}
			return masterData [textId] [index];
		}
	}
}

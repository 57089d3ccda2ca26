/*
 * Registers the supported languages under numeric indices and looks up translated text by id.
 * Languages must be registered before the text table loads, because each line must have an id
 * column plus one column per registered language, and a language's index is also its column. The
 * table is read once from the localize_text asset in the data asset bundle and kept in a static
 * cache. GetText loads it on first use and falls back to index 1 for a language that is not
 * registered.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalbeTia
{
    // 言語リソース
    public class Localization
    {
        private const string BundleName = "data";
        private const string ResourceName = "localize_text";

        // id と lang のindexキャッシュ
        private struct LocalizationItem
        {
            public SystemLanguage language;
            public string shortName;
            public string localName;
        }
            
        /// <summary>
        /// Keyed by language index, which is also the column number in each text line.
        /// </summary>
        private static Dictionary<int, LocalizationItem> items = new Dictionary<int, LocalizationItem>();

        /// <summary>
        /// Null until the first load; after that it stays set, even when empty, so the table is not
        /// read again.
        /// </summary>
        private static Dictionary<string, string[]> localizeText;

        public static int Count
        {
            get { return items.Count; }
        }

        //---------------------------------------------------
        public static void AddLanguage(int index, SystemLanguage lang, string shortName, string localName)
        {
            // Indices start at 1, and a call may replace an existing entry or add the next one;
            // e.g. with two languages registered, 1 to 3 are accepted and 0 or 4 throw.
            if(index < 1 || (items.Count)+1 < index)
            {
                throw new UnityException("invalid language index. value = " + index);
            }

            // 別の言語が登録されていたら差し替える
            var item = new LocalizationItem() { language = lang, shortName = shortName, localName = localName };
            if(items.ContainsKey(index))
            {
                items[index] = item;
            }
            else
            {
                items.Add(index, item);
            }
        }

        /// <summary>
        /// Removing a language lowers Count, so a later LoadTextData expects one column fewer per
        /// line, and AddLanguage's upper bound drops by one.
        /// </summary>
        public static void RemoveLanguage(int index)
        {
            if(items.ContainsKey(index))
            { 
                items.Remove(index);
            }
        }

        public static SystemLanguage IndexToLang(int index)
        {
            if(items.ContainsKey(index))
            {
                return items[index].language;
            }
            throw new UnityException("invalid language index. value=" + index);
        }
            
        /// <summary>
        /// Returns the first index whose language matches; a language that is not registered gives
        /// 1.
        /// </summary>
        public static int LangToIndex(SystemLanguage lang)
        {
            foreach(var item in items)
            {
                if(item.Value.language == lang)
                {
                    return item.Key;
                }
            }

            // 見つからない場合は1番目の言語にする
            return 1;
        }
            
        public static string LangToShort(SystemLanguage lang)
        {
            foreach(var item in items)
            {
                if(item.Value.language == lang)
                {
                    return item.Value.shortName;
                }
            }
            return null;
        }

        //-----------------------------------------------
        public static int LoadTextData()
        {
            // Once a load has run, even if the asset was missing, the cached count is returned
            // without reading the bundle again.
            if(localizeText != null)
            {
                return localizeText.Count;
            }

            // テキストデータのロード
            localizeText = new Dictionary<string, string[]>();
            if(!CalbeTia.AssetBundleManager.Contains(BundleName, ResourceName))
            {
                return 0;
            }
            var asset = CalbeTia.AssetBundleManager.LoadAsset<TextAsset>(BundleName, ResourceName);
            // Lines are split on '\n' only; empty lines, such as the one after a trailing newline,
            // are skipped below.
            var texts = asset.text.Split('\n');
            if(texts.Length <= 0)
            {
                return 0;
            }

            for(int i=0; i<texts.Length; i++)
            {
                if(texts[i].Length == 0)
                {
                    continue;
                }
                // Escapes are resolved before the split, so an escaped tab (backslash t) inside
                // the text becomes a column separator.
                var line = System.Text.RegularExpressions.Regex.Unescape(texts[i]);
                var columns = line.Split('\t');
                // Example: with two languages registered, each line needs three tab-separated
                // columns: the id, then the text for index 1 and for index 2.
                if(columns.Length != Localization.Count + 1)
                {
                    throw new UnityException(string.Format("invalid localize text data. line={0}, items={1}", i, columns.Length));
                }

                // The whole row is stored under its first column, so a language index selects its
                // column directly; a repeated id makes Dictionary.Add throw.
                localizeText.Add(columns[0], columns);
            }

            return localizeText.Count;
        }

        //-----------------------------------------------
        public static string GetText(string id)
        {
            return GetText(id, Application.systemLanguage);
        }

        public static string GetText(string id, SystemLanguage lang)
        {
            // テキストが読み込まれていない場合のみロードする
            if(localizeText == null)
            {
                LoadTextData();
            }

            // An unregistered language gives index 1, so its text comes from the first language's
            // column.
            var index = LangToIndex(lang);
            if (!localizeText.ContainsKey(id))
            {
                throw new UnityException(string.Format("not found text. id={0},lang={1}", id, lang));
            }

            // Index 2, for example, returns the third column of the id's row.
            return localizeText[id][index];
        }
    }
}

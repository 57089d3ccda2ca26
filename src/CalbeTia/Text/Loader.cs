using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace CalbeTia.Text
{
    /// <summary>
    /// Loads TSV data into a Dictionary.
    /// </summary>
    public class Loader
    {

        /**
         * Indexed tsv from asset bundle.
         * このメソッドは、指定されたtsvファイルをDictionary形式に変換します。
         * 
         * @param string assetBundle アセットバンドル名
         * @param string assetName アセット名
         * @param int ignoreLine 無視行数
         * @return Dictionary-{string,string[]}
         **/
        public static Dictionary<string, string[]> IndexedTab(string assetBundle, string assetName, int ignoreLine = 0)
        {
            // A missing asset gives an empty dictionary rather than an exception.
            if (AssetBundleManager.Contains(assetBundle, assetName) == false)
            {
                return new Dictionary<string, string[]>(); // return empty result when asset does not exist.
            }

            TextAsset textFile = AssetBundleManager.LoadAsset<TextAsset>(assetBundle, assetName);
            // Splitting on '\n' leaves any '\r' at line ends, which the Trim in TSVToDictionary
            // removes.
            string[] data = textFile.text.Split('\n');
            // String.Split always returns at least one element, so this branch never runs.
            if (data.Length < 1)
            {
                return new Dictionary<string, string[]>(); // return empty result when header does not exist
            }
            return TSVToDictionary(data, 0, ignoreLine);
        }

        /**
         * Indexed tsv from file.
         * このメソッドは、指定されたtsvファイルをDictionary形式に変換します。
         * 
         * @param string filename TSVファイル名
         * @param int ignoreLine 無視行数
         * @return Dictionary-{string,string[]}
         **/
        public static Dictionary<string, string[]> IndexedTab(string file, int ignoreLine = 0)
        {
            // read text
            StreamReader stream = new StreamReader(file);

            // convert to dictionary format
            string[] data = stream.ReadToEnd().Split('\n');
            stream.Close();

            if (data.Length < 1)
            {
                return new Dictionary<string, string[]>(); // return empty result when header does not exist
            }
            return TSVToDictionary(data, 0, ignoreLine);
        }

        /**
         * This method converts specified tsv text to dictionary-format.
         *      
         * @param string string to convert
         * @param int index is Dictionary Index. default is first field.
         * @return Dictionary-format
         **/
        public static Dictionary<string, string[]> TSVToDictionary(string[] data, int indexColumn = 0, int ignoreLine = 0)
        {
            Dictionary<string, string[]> dic = new Dictionary<string, string[]>();

            // reads one row sequentially, and registers them to Hash.
            for (int i = ignoreLine; i < data.Length; i++)
            {
                // split lines.
                string line = data[i].Trim();
                // Blank lines are skipped, so a trailing newline adds no entry.
                if (line.Length == 0)
                {
                    continue;
                }

                // restore \n.
                string unescaped = Regex.Unescape(line);

                // Add to hash, treating first field as key.
                string[] columns = unescaped.Split('\t');
                // Duplicate keys throw instead of overwriting, so a table with a duplicate key
                // fails to load.
                if (dic.ContainsKey(columns[indexColumn]))
                {
                    throw new System.Exception ("duplicate key. value=" + columns [indexColumn]);
                }
                dic.Add(columns[indexColumn], columns);
            }
            return dic;
        }
    }
}

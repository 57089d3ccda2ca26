/*
 * Loads tab-separated master tables from the "data" asset bundle. It returns them as rows split
 * into a fixed column count, or as flattened strings for gallery data. LoadMaster drops comments
 * and blank lines and unescapes each row before splitting.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

namespace CalbeTia.NovelEngine
{
	public class Master : MonoBehaviour
	{
		public static string[][] LoadCharacter (int charId)
		{
			var fileName = string.Format ("character_{0:00}", charId);
			var data = LoadMaster (fileName);
			return SplitData (fileName, data, 2);
		}
		public static string[][] LoadStory (int charId, int storyId)
		{
			// Ids are padded to two digits, or three for the last id. For example, charId 3 gives
			// character_03, ids 3 and 12 give story_03_012, and ids 3, 12 and 5 give
			// chapter_03_12_005.
			var fileName = string.Format ("story_{0:D2}_{1:D3}", charId, storyId);
			var data = LoadMaster (fileName);
			return SplitData (fileName, data, 4);
		}
		public static string[][] LoadChapter (int charId, int storyId, int chapterId)
		{
			var fileName = string.Format ("chapter_{0:D2}_{1:D2}_{2:D3}", charId, storyId, chapterId);
			var data = LoadMaster (fileName);
			return SplitData (fileName, data, 6);
		}
		public static string[] LoadGallery (int charId)
		{
			var fileName = string.Format ("gallery_{0:00}", charId);
			var data = LoadMaster (fileName);
			return ReplaceData (fileName, data, '_');
		}

		/// <summary>
		/// マスターデータ(TSVファイル)を読み込む
		/// 必要データは1行目で指定をしているので, 1行目のデータで持つ要素数以下なら動かない
		/// </summary>
		/// <param name="file"></param>
        private static string[] LoadMaster (string file)
		{
            var tsv = AssetBundleManager.LoadAsset<TextAsset>("data", file);
			string[] lines = tsv.text.Split (new char[]{ '\n' });		// 改行で分ける
			
			// A file without any newline is rejected even if it has content.
			if (lines.Length <= 1) {
				throw new UnityEngine.UnityException ("invalid novel master data. " + file);
			} 
			
			List<string> rows = new List<string> ();
			for (int i = 0; i < lines.Length; i++) {
				// Whitespace-only lines are skipped, and so are lines whose very first character
				// is '#'.
				if (lines [i].Trim ().Length == 0 || lines [i] [0] == '#') {
					// コメントのスルー
					continue;
				}
				
				if (lines [i].Length != 0) {
					// Unescaping happens before SplitData, so an escaped \t inside a cell becomes
					// a real tab and adds a column.
					rows.Add (Regex.Unescape(lines[i]));		// 中身を一個ずつ格納
				}
			}

			if (rows.Count == 0) {
				throw new UnityEngine.UnityException ("invalid novel master data. " + file);
			}
			
			return rows.ToArray ();
		}
		/// <summary>
		/// マスターデータ(TSVファイル)を読み込む
		/// 必要データは1行目で指定をしているので, 1行目のデータで持つ要素数以下なら動かない
		/// </summary>
		/// <param name="file"></param>
        private static string[] LoadFile (string file)
		{
            var tsv = AssetBundleManager.LoadAsset<TextAsset>("data", file);
            string[] lines = tsv.text.Split (new char[]{ '\n' });		// 改行で分ける
			
			if (lines.Length <= 1) {
				throw new UnityEngine.UnityException ("invalid novel master data. " + file);
			}

            return lines;
		}
		/// <summary>
		/// データを列情報で分割する
		/// </summary>
		private static string[][] SplitData (string file, string[] data, int columns)
		{
			List<string[]> res = new List<string[]>();
			foreach(var d in data)
			{
				string[] cols = d.Split(new char[]{'\t'});
				// Every row must have exactly the given number of cells, and the first mismatch
				// aborts the whole load.
				if(cols.Length != columns)
				{
					throw new UnityEngine.UnityException(string.Format("invalid novel master data. file={0},line={1},columns={2}", file, d, columns));
				}
				res.Add(cols);
			}
			return res.ToArray();
		}
		private static string[] ReplaceData (string file, string[] data, char repChar)
		{
			List<string> res = new List<string>();
			foreach(var d in data)
			{
				// For example, a row with cells a, b and c becomes a_b_c when repChar is '_'.
				string line = d.Replace('\t', repChar);
				res.Add(line);
			}
			return res.ToArray();
		}
	}
}

/*
 * Reads master tables through AssetLoader and turns their rows into chapter and story records.
 * Base.Load fetches a TextAsset for a parameter array, parses it with the replaceable DataParser,
 * and rejects a result with no rows. Chapter, Scenario and Story are singleton fronts that pass
 * their numeric ids as unpadded strings. ChapterInfo and StoryInfo read fixed leading columns,
 * then one title column per language, and decode the '|' and '/' separated condition and
 * prerequisite strings. Util provides the TSV parsers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalbeTia.NovelEngine.MasterEx
{
	public class Base : AssetLoader
	{
		/// <summary>
		/// Can be reassigned per instance to parse another format. Load only requires that it
		/// return at least one row.
		/// </summary>
		public Func<string, List<string[]>> DataParser = Util.ParseTSV;
		static Func<string, List<string[]>> cm = null;

		public List<string[]> Load(string[] p)
		{
			var data = Load<TextAsset>(p);
			var res = DataParser.Invoke(data.text);
			if (res.Count <= 0)
			{
				throw new Exception(string.Format("Master.Base::Load : no data. AssetName={0}", AssetName(p)));
			}
			return res;
		}
		
		/// <summary>
		/// Dictionaryのキーを生成する
		/// デフォルトではp[0]をキーに使う
		/// 独自のルールに変更する場合はこのメソッドを上書きする。
		/// </summary>
		public virtual string Key (string[] p)
		{
			if (p.Length == 0)
			{
				throw new Exception("input parameter is length zero.");
			}
			return p[0];
		}
	}
	
	/// <summary>
	/// チャプター
	/// </summary>
	public class ChapterImpl : Base{}
	
	public class Chapter : CalbeTia.Object.SingletonObject<ChapterImpl>
	{
		public static List<string[]> Load(int charId, int storyId, int chapterId)
		{
            // Ids are converted with plain ToString, so unlike Master's file names they carry no
            // zero padding.
            return I.Load(new string[]{charId.ToString(), storyId.ToString(), chapterId.ToString()});
		}
		
		public static ChapterInfo Get(int charId, int storyId, int chapterId, int sectionId)
		{
			var sId = sectionId.ToString();
			var datas = Load(charId, storyId, chapterId);
			// Rows are matched by string, so a cell holding 05 would not match section 5. The
			// first matching row wins, and no match throws.
			foreach(var data in datas)
			{
				if(data[0] == sId)
				{
					return new ChapterInfo(data);
				}
			}
			throw new UnityException(string.Format("not found chapter. charId={0},storyId={1},chapterId={2},sectionId={3}",
			                                       charId, storyId, chapterId, sectionId));
		}
	}
	
	public class ChapterInfo
	{
		public int no;
		public string conditions;
		public string beforeIds;
		public int needTicket;
		public int needCurrency;
		public string[] title;
		
		public ChapterInfo(string[] data)
		{
			// Columns 0 to 4 are fixed. Every column from 5 on is a per-language title, and at
			// least one must exist.
			no = int.Parse(data[0]);
			conditions = data[1];
			beforeIds = data[2];
			needTicket = int.Parse(data[3]);
			needCurrency = int.Parse(data[4]);
			var csize = data.Length - 5;
			if(csize <= 0) throw new UnityException("no lang data. " + string.Join(" ", data));
			title = new string[csize];
			for(int i = 0; i < csize; i++)
			{
				// Each title cell needs a '|'. The second part is appended after a space unless it
				// is none, so A|B gives "A B" and A|none gives "A".
				var titles = data[5 + i].Split (new char[] { '|' });
				if (titles [1] != "none") {
					title [i] = string.Format ("{0} {1}", titles [0], titles [1]);
				} else {
					title [i] = string.Format ("{0}", titles [0]);
				}
			}
		}
		
		public string Title(SystemLanguage lang)
		{
			// The language index is treated as 1-based: index 1 maps to title[0], and anything
			// outside 1..title.Length throws.
			var index = Localization.LangToIndex(lang);
			if (index < 1 || index > title.Length) {
				throw new UnityException("not found lang. value=" + lang);
			}
			return title [index - 1];
		}
		
		/// <summary>
		/// 次のチャプター
		/// </summary>
		public int Next(int friendly = 0)
		{
			// conditions holds '|' separated begin/end/nextId triples, checked in order. A begin
			// and end of 0/0 matches unconditionally; otherwise friendly must lie in begin..end
			// inclusive. For example, 0/49/2|50/100/3 with friendly 60 skips the first triple and
			// returns 3.
			var cs = conditions.Split (new char[] { '|' });
			foreach (var c in cs) {
				var n = c.Split (new char[] { '/' });
				var begin = int.Parse(n[0]);
				var end = int.Parse (n [1]);
				var nextId = int.Parse (n [2]);
				if ((begin == 0 && end == 0) || begin <= friendly && friendly <= end)
				{
					return nextId;
				}
			}
			throw new UnityException(string.Format("section bad condition. friendly={0},condition={1}", friendly, conditions));
		}
		
		public List<int[]> Before()
		{
			var res = new List<int[]>();
			
			// Each '|' separated entry must hold four '/' separated integers. An empty or short
			// entry makes int.Parse or the indexing throw.
			var cs = beforeIds.Split (new char[] { '|' });
			foreach (var c in cs)
			{
				var n = c.Split (new char[] { '/' });
				var charId = int.Parse(n[0]);
				var storyId = int.Parse (n [1]);
				var chapterId = int.Parse (n [2]);
				var sectionId = int.Parse (n [3]);
				var part = new int[]{charId, storyId, chapterId, sectionId};
				res.Add(part);
			}
			return res;
		}
		
		public int GetNextCount()
		{
			var cs = conditions.Split (new char[] { '|' });
			var count = new List<string>();
			foreach (var c in cs) {
				var n = c.Split (new char[] { '/' });
				var begin = int.Parse(n[0]);
				var end = int.Parse (n [1]);
				var nextId = int.Parse (n [2]);
				// Only the triple 0/0/0 is left out of the count, so 0/0/0 gives 0 and
				// 0/49/2|50/100/3 gives 2. All three numbers are parsed, so a malformed entry
				// throws.
				if (begin != 0 || end != 0 || nextId != 0)
				{
					count.Add(c);
				}
			}
			return count.Count;
		}
	}
	
	/// <summary>
	/// シナリオ
	/// </summary>
	public class ScenarioImpl : Base{}
	
	public class Scenario : CalbeTia.Object.SingletonObject<ScenarioImpl>
	{
		public static List<string[]> Load(int charId, int storyId, int chapterId, int sectionId)
		{
            return I.Load(new string[]{charId.ToString(), storyId.ToString(), chapterId.ToString(), sectionId.ToString()});
		}
	}
	
	/// <summary>
	/// ストーリー
	/// </summary>
	public class StoryImpl : Base{}
	
	public class Story : CalbeTia.Object.SingletonObject<StoryImpl>
	{
		public static List<string[]> Load(int charId, int storyId)
		{
            return I.Load(new string[] { charId.ToString(), storyId.ToString() });
		}				
		
		public static StoryInfo Get(int charId, int storyId, int chapterId)
		{
			var chpId = chapterId.ToString();
			var datas = Load(charId, storyId);
			foreach(var data in datas)
			{
				// Column 0 is compared with chapterId, and the first matching row becomes the
				// StoryInfo.
				if(data[0] == chpId)
				{
					return new StoryInfo(data);
				}
			}
			throw new UnityException(string.Format("not found story. charId={0},storyId={1},chapterId={2}",
			                                        charId, storyId, chapterId));
		}
	}
	
	public class StoryInfo
	{
		public int storyId;
		public string conditions;
		public string beforeIds;
		public string[] title;

		public StoryInfo(string[] data)
		{
			// Column 0 lands in storyId even though Story.Get selects the row by chapter id.
			// Columns from 3 on are language titles, and each must contain a '|'.
			storyId = int.Parse(data[0]);
			conditions = data[1];
			beforeIds = data[2];
			int csize = data.Length - 3;
			if(csize <= 0) throw new UnityException("no lang data. " + string.Join(" ", data));
			title = new string[csize];
			for(int i = 0; i < csize; i++)
			{
				var titles = data[3 + i].Split (new char[] { '|' });
				title[i] = string.Format("{0} {1}", titles[0], titles[1]);
			}
		}
		
		public string Title(SystemLanguage lang)
		{
			var index = Localization.LangToIndex(lang);
			if (index < 1 || index > title.Length) {
				throw new UnityException("not found lang. value=" + lang);
			}
			return title [index - 1];
		}
		
		public string ChapterText(SystemLanguage lang)
		{
			var index = Localization.LangToIndex(lang);
			if (index < 1 || index > title.Length) {
				throw new UnityException("not found lang. value=" + lang);
			}
			var titles = title [index - 1];
			// Returns the text before the first space of the joined title. That equals the cell's
			// first part only when the part has no spaces: A|B gives A.
			var titleArr = titles.Split (new char[] { ' ' });
			return titleArr [0];
		}

		/// <summary>
		/// 章の書き出し
		/// </summary>
		public int Next(int friendly = 0)
		{
			var cs = conditions.Split (new char[] { '|' });
			foreach (var c in cs) {
				var n = c.Split (new char[] { '/' });
				var begin = int.Parse(n[0]);
				var end = int.Parse (n [1]);
				var nextId = int.Parse (n [2]);
				if ((begin == 0 && end == 0) || begin <= friendly && friendly <= end) {
					return nextId;
				}
			}
			throw new UnityException(string.Format("section bad condition. friendly={0},condition={1}", friendly, conditions));
		}
		
		public List<int[]> Before()
		{
			var res = new List<int[]>();
			
			var cs = beforeIds.Split (new char[] { '|' });
			foreach (var c in cs) {
				var n = c.Split (new char[] { '/' });
				// Story prerequisites hold three numbers per entry, one fewer than
				// ChapterInfo.Before expects.
				var storyId = int.Parse (n [0]);
				var chapterId = int.Parse (n [1]);
				var sectionId = int.Parse (n [2]);
				var part = new int[] { storyId, chapterId, sectionId };
				res.Add (part);
			}
			return res;
		}

		public int GetNextCount()
		{
			var cs = conditions.Split (new char[] { '|' });
			var count = new List<string>();
			foreach (var c in cs) {
				var n = c.Split (new char[] { '/' });
				var begin = int.Parse(n[0]);
				var end = int.Parse (n [1]);
				var nextId = int.Parse (n [2]);
				if (begin != 0 || end != 0 || nextId != 0)
				{
					count.Add(c);
				}
			}
			return count.Count;
		}
	}
	
	public class Util
	{
		public static List<string[]> ParseTSV (string s)
		{
			var c = new char[]{ ' ', '\n', '\r' };
			string[] lines = s.Split (new char[]{ '\n' });		// 改行で分ける
			
			List<string[]> rows = new List<string[]> (lines.Length);
			for (int i = 0; i < lines.Length; i++) {
				// Trimming removes spaces, CR and LF from both ends, but not tabs. Empty leading
				// or trailing cells therefore survive, and CRLF files lose their trailing CR.
				lines[i] = lines[i].Trim(c);
				if (lines [i].Length == 0 || lines [i] [0] == '#') {
					continue;
				}
				// Unescaping runs before the tab split, so an escaped \t becomes a column
				// separator.
				lines[i] = System.Text.RegularExpressions.Regex.Unescape(lines[i]);
				string[] column = lines [i].Split (new char[]{'\t'});
				rows.Add (column);
			}

			return rows;
		}
		
		public static Dictionary<int, string[]> ParseTSVtoIntKeyDictionary (string s)
		{
			var c = new char[]{ ' ', '\n', '\r' };
			string[] lines = s.Split (new char[]{ '\n' });		// 改行で分ける
			
			Dictionary<int, string[]> rows = new Dictionary<int, string[]> (lines.Length);
			for (int i = 0; i < lines.Length; i++) {
				lines[i] = lines[i].Trim(c);
				if (lines [i].Length == 0 || lines [i] [0] == '#') {
					continue;
				}
				lines[i] = System.Text.RegularExpressions.Regex.Unescape(lines[i]);
				string[] column = lines [i].Split (new char[]{'\t'});
				// Column 0 must parse as an int and be unique, since Add throws on a repeated key.
				rows.Add (int.Parse(column[0]), column);
			}

			return rows;
		}
	}
}

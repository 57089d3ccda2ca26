/*
 * Looks up goods records from a tab data table that is loaded on first use and cached in a static
 * dictionary keyed by goods id. GetData returns a row without its first column. In that result,
 * index 0 is the flag and later indexes hold names per language. GetName and GetFlag read the
 * trimmed array, while GetIds reads the raw rows and returns the ids whose flag equals
 * FLAG_PURCHASE.
 */
using System.Collections.Generic;

using UnityEngine;

namespace CalbeTia.NovelEngine
{
	/// <summary>
	/// Goods
	/// </summary>
	public class Goods
	{
		public static int FLAG_PURCHASE = 1;
		public const int FLAG_SNS_SHARE = 2;

		protected static Dictionary<string, string[]> masterData;

		public Goods()
		{
		}

		/// <summary>
		/// Loads the data.
		/// </summary>
		private static void LoadData()
		{
			// no create master
			if(masterData == null)
			{
				// The table loads only while the cache is null; later calls reuse it.
				masterData = CalbeTia.Text.Loader.IndexedTab("data", "goods", 0);
			}
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <returns>The name.</returns>
		/// <param name="goodsId">Goods identifier.</param>
		/// <param name="lang">Lang.</param>
		public static string GetName(string goodsId, SystemLanguage lang)
		{
			LoadData();

			if(!masterData.ContainsKey(goodsId))
			{
				throw new UnityException("not found goodsId. value=" + goodsId);
			}

			var data = GetData(goodsId);
			var idx = Localization.LangToIndex(lang);

			// Index 0 holds the flag, so a language index must be at least 1 and inside the row.
			// For example, a row with a flag and two names accepts only 1 or 2.
			if(idx <= 0 || idx > data.Length -1)
			{
				throw new UnityException("not found lang Idx. lang=" + lang);
			}

			return data[idx];
		}

		/// <summary>
		/// Gets the flag.
		/// </summary>
		/// <returns>The flag.</returns>
		/// <param name="goodsId">Goods identifier.</param>
		public static int GetFlag(string goodsId)
		{
			LoadData();

			if(!masterData.ContainsKey(goodsId))
			{
				throw new UnityException("not found goodsId. value=" + goodsId);
			}

			var data = GetData(goodsId);

			// GetData has already dropped the raw first column, so data[0] here is column 1 of the
			// raw row.
			return int.Parse(data[0]);
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="goodsId">Goods identifier.</param>
		public static string[] GetData(string goodsId)
		{
			LoadData();

			if(!masterData.ContainsKey(goodsId))
			{
				throw new UnityException("not found goodsId. value=" + goodsId);
			}

			// A raw row of length n gives n-1 entries, e.g. {id, flag, name} yields {flag, name}.
			var length = masterData[goodsId].Length - 1;
			var ret = new string[length];

			for(int i=0; i<length; i++)
			{
				ret[i] = masterData[goodsId][i+1];
			}

			return ret;
		}

        public static string[] GetIds()
        {
            LoadData();

            List<string> ret = new List<string>();
            foreach (var item in masterData)
            {
                var line = item.Value;

                // 課金フラグ
                if(int.Parse(line[1]) == FLAG_PURCHASE)
                {
                    ret.Add(item.Key);
                }
            }

            return ret.ToArray();
        }
	}
}

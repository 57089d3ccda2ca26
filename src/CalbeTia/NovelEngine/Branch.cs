/*
 * Looks up choice points in a branch table that is loaded once and then cached in a static field.
 * A row's columns after the first hold the points for choices 1, 2, 3 and so on. The GetTotalPoint
 * overloads add up the points of several choices.
 */
using System.Collections.Generic;
using CalbeTia.Text;
using CalbeTia.NovelEngine.Data;
using UnityEngine;
namespace CalbeTia.NovelEngine {
	public class Branch {

		protected static Dictionary<string, string[]> masterData;

		private static void LoadData () {
			if (masterData == null) {
                masterData = Loader.IndexedTab("data", "branch", 0);
			}
		}

		public static int GetPoint(string branchId, int selectId) {
			LoadData ();
			if (!masterData.ContainsKey(branchId)) {
				throw new UnityException("not found branchId. value = " + branchId);
			}
			int[] data = GetData(branchId);
			// selectId is one-based: with points [10, -5, 3], selectId 2 returns -5, while 0 or 4
			// throws.
			if (selectId > data.Length || selectId < 1) {
				throw new UnityException ( string.Format ("invalid selectId. textId={0},lang={1}", branchId, selectId ));
			}
			return data[selectId -1];
		}

		public static int GetTotalPoint (Dictionary<string, int> selectList) {
			var ret = 0;
			foreach (KeyValuePair<string, int> data in selectList) {
				ret += GetPoint (data.Key, data.Value);
			}
			return ret;
		}

        public static int GetTotalPoint(Dictionary<string, BranchData> selectList) {
            var ret = 0;
            foreach (KeyValuePair<string, BranchData> data in selectList) {
                // Disabled entries add nothing to the total.
                if (!data.Value.enabled) continue;
                ret += GetPoint(data.Key, data.Value.result);
            }
            return ret;
        }

        public static int[] GetData(string branchId) {
			LoadData ();
			
			if (!masterData.ContainsKey(branchId)) {
				throw new UnityException ("not found branchId. value = " + branchId);
			}
			
			// The first column is skipped, so a row [b1, 10, -5, 3] yields [10, -5, 3]. A
			// non-numeric cell throws FormatException. The row is parsed again on each call.
			int pointCount = masterData [branchId].Length - 1;
			var ret = new int[pointCount];
			for(var i = 0; i < pointCount; i++) {
				ret [i] = int.Parse(masterData [branchId] [i + 1]);
			}
			return ret;
		}
	}
}

/*
 * Keeps a sorted map from asset file name to hash and mirrors it in a list of name/hash items,
 * because JsonUtility cannot store dictionaries. Before serialization the map is copied into the
 * list in key order. After deserialization the map is rebuilt from the list.
 */
using System;
using System.Collections.Generic;

namespace CalbeTia.Net {
    [Serializable]
    public class AssetBundleItem {
        
        public string name;
        public string hash;
        public AssetBundleItem(string name, string hash) {
            this.name = name;
            this.hash = hash;
        }
    }
    public class AssetBundleList : UnityEngine.ISerializationCallbackReceiver {
        
        public SortedDictionary<string,string> assetBundleList;

        [UnityEngine.SerializeField]
        private List<AssetBundleItem> fileList;

        public AssetBundleList(int capacity = 32)
        {
            assetBundleList = new SortedDictionary<string, string>();
        }

        /// <summary>
        /// Throws ArgumentException if file is already present.
        /// </summary>
        public void Add(string file, string hash) {
            assetBundleList.Add(file, hash);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown file; check with Contains first.
        /// </summary>
        public string Get(string file) {
            return assetBundleList[file];
        }

        public bool Contains(string file) {
            return assetBundleList.ContainsKey(file);
        }

        /// <summary>
        /// Returns a copy in sorted key order, so callers can keep it while the map changes.
        /// </summary>
        public string[] Keys() {
            string[] keys = new string[assetBundleList.Keys.Count];
            assetBundleList.Keys.CopyTo(keys, 0);
            return keys;
        }

        public void OnBeforeSerialize()
        {
            fileList = new List<AssetBundleItem>(assetBundleList.Count);
            foreach (KeyValuePair<string, string> kv in assetBundleList) {
                fileList.Add(new AssetBundleItem(kv.Key, kv.Value));
            }
        }

        public void OnAfterDeserialize()
        {
            assetBundleList = new SortedDictionary<string, string>();
            for (int i = 0; i < fileList.Count; i++) {
                // A list that repeats a name throws here, because Add rejects duplicate keys.
                assetBundleList.Add(fileList[i].name, fileList[i].hash);
            }
        }
        
    }
}

/*
 * Updates a local asset folder from a server-side list of file names and hashes. StartDownload
 * stores the settings in instance fields and fetches the list into temp_list.json. When that
 * finishes, StartAssetDownload compares it with the saved asset_list.json and queues each new or
 * changed file, or every file when force is set, on the same FileDownloader. Only after every file
 * arrives does CompleteDownload replace asset_list.json with the temp list. A failed run therefore
 * leaves the old list in place, and the next run compares against it again.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using CalbeTia.Object;

namespace CalbeTia.Net {

    public class DownloadProgressEventArgs : EventArgs {
        public float totalFileCount;
        public float doneFileCount;
        public string url;
        public string file;
    }

    public class AssetDownloadManager : SingletonMonoBehaviour<AssetDownloadManager> {

        public static void StartDownload(string listUrl, string baseUrl, string dataPath, EventHandler onComplete, EventHandler<DownloadProgressEventArgs> onProgress, EventHandler onError, bool force = false)
        {
            AssetDownloadManager.I.baseUrl = baseUrl;
            AssetDownloadManager.I.dataPath = dataPath;
            AssetDownloadManager.I.force = force;

            AssetDownloadManager.I.onComplete = onComplete;
            AssetDownloadManager.I.onProgress = onProgress;
            AssetDownloadManager.I.onError = onError;

            var fileList = new Dictionary<string, string>();
            // The random query value makes each request a new URL, so an HTTP cache cannot return
            // an older list.
            fileList.Add(listUrl + "?v=" + UnityEngine.Random.value, AssetDownloadManager.I.tempListFile);
            var fd = AssetDownloadManager.I.gameObject.GetComponent<FileDownloader>();
            if (fd == null)
            {
                fd = AssetDownloadManager.I.gameObject.AddComponent<FileDownloader>();
            }
            // The list fetch reports no progress; its completion chains into StartAssetDownload.
            fd.StartDownload(fileList, AssetDownloadManager.I.StartAssetDownload, null, AssetDownloadManager.I.onError);
        }

        private string baseUrl;
        private string dataPath;
        private bool force;

        public event EventHandler<DownloadProgressEventArgs> onProgress;
        public event EventHandler onComplete;
        public event EventHandler onError;

        public AssetDownloadManager() { }

        private string tempListFile
        {
            get
            {
                return dataPath + Path.AltDirectorySeparatorChar + "temp_list.json";
            }
        }

        private string currentListFile
        {
            get
            {
                return dataPath + Path.AltDirectorySeparatorChar + "asset_list.json";
            }
        }
        
        /// <summary>
        /// A missing file yields an empty list, so on a first run every entry of the new list
        /// counts as new.
        /// </summary>
        private AssetBundleList GetAssetBundleList(string file) {
            if (File.Exists(file))
            {
                return JsonUtility.FromJson<AssetBundleList>(File.ReadAllText(file));
            }
            else
            {
                return new AssetBundleList(0);
            }
        }

        private void StartAssetDownload(object target, EventArgs e)
        {
            var fileList = new Dictionary<string, string>(32);
            var current = GetAssetBundleList(currentListFile);
            var temp = GetAssetBundleList(tempListFile);
            
            var keys = temp.Keys();
            foreach (var key in keys)
            {
                // Example: if current has a.bundle=h1 and temp has a.bundle=h2 and b.bundle=h3,
                // one hash differs and one key is absent, so both files are queued.
                if (!current.Contains(key) || current.Get(key) != temp.Get(key) || force) {
                    var localFile = dataPath + Path.AltDirectorySeparatorChar + key;
                    if (!IsInsideDataPath(localFile)) {
                        Debug.LogWarning("invalid asset path. key=" + key);
                        continue;
                    }
                    // The hash in the query gives each version of a file its own URL.
                    fileList.Add(baseUrl + key + "?v=" + temp.Get(key), localFile);
                }
            }
            // Reuses the component that StartDownload found or added on this object.
            var fd = base.gameObject.GetComponent<FileDownloader>();
            fd.StartDownload(fileList, CompleteDownload, onProgress, onError);
        }

        /// <summary>
        /// Resolves both paths and requires the file to lie strictly below the data folder. The
        /// root keeps its trailing separator, so a sibling folder whose name starts the same does
        /// not match. Example with data folder /d: key ../x resolves to /x and fails, and an empty
        /// key resolves to /d/ itself and fails the length test. Any exception from an invalid path
        /// also gives false.
        /// </summary>
        private bool IsInsideDataPath(string file)
        {
            try
            {
                string root = Path.GetFullPath(dataPath + Path.AltDirectorySeparatorChar);
                string full = Path.GetFullPath(file);
                return full.StartsWith(root, StringComparison.Ordinal) && full.Length > root.Length;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void CompleteDownload(object target, EventArgs e)
        {
            // File.Move does not overwrite an existing file, so the old list is deleted first.
            if (File.Exists(currentListFile))
            {
                File.Delete(currentListFile);
            }
            File.Move(tempListFile, currentListFile);

            if (onComplete != null) {
                onComplete(AssetDownloadManager.Instance, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Empties dataPath of its files and subfolders but keeps the folder itself; a missing
        /// folder is a no-op.
        /// </summary>
        public static void Delete(string dataPath)
        {
            if (!Directory.Exists(dataPath)) return;
            
            string[] files = Directory.GetFiles(dataPath);
            foreach (var file in files)
            {
                File.Delete(file);
            }
            string[] dirs = Directory.GetDirectories(dataPath);
            foreach (var dir in dirs)
            {
                Directory.Delete(dir, true);
            }
        }
    }
}

/*
 * Downloads URL-to-local-path pairs one after another in a coroutine on this component and writes
 * each response body to disk. A transport error is retried up to retryCount times, with
 * retryWaitTime seconds between attempts. A non-200 status or exhausted retries stops the whole
 * batch and raises onError, and files already written stay on disk. Progress is reported after
 * each file, and completion after the last.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace CalbeTia.Net {

    public class FileDownloader : MonoBehaviour {

        /// <summary>
        /// These are static, so every FileDownloader shares them, including batches already
        /// running.
        /// </summary>
        public static int retryCount = 3;
        public static float retryWaitTime = 1f;

        public void StartDownload(Dictionary<string, string> fileList, EventHandler onComplete, EventHandler<DownloadProgressEventArgs> onProgress, EventHandler onError)
        {
            // Copies the pairs in the dictionary's enumeration order, which becomes the download
            // order; later changes to fileList do not affect the batch.
            var downloadList = new List<string[]>(fileList.Count);
            foreach (var kv in fileList)
            {
                string[] urlMap = { 
                    kv.Key,
                    kv.Value
                };
                downloadList.Add(urlMap);
            }
            // With an empty list the coroutine finishes inside StartCoroutine, so onComplete fires
            // before this method returns.
            StartCoroutine(DownloadFile(downloadList, onProgress, onComplete, onError));
        }

        private IEnumerator DownloadFile(List<string[]> downloadList, EventHandler<DownloadProgressEventArgs> onFileComplete, EventHandler onAllComplete, EventHandler onError)
        {
            var listIndex = 0;
            while (listIndex < downloadList.Count)
            {
                string url = downloadList[listIndex][0];
                string file = downloadList[listIndex][1];
                // Taken once per file, so the logged time includes failed attempts and waits.
                DateTime lastTime = DateTime.Now;

                // Creates missing parent folders so WriteAllBytes can write keys that contain
                // subfolders.
                var path = (new FileInfo(file)).DirectoryName;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                var i = 0;
                for (; i < retryCount; i++)
                {

#pragma warning disable CS0618
                    using (UnityWebRequest request = UnityWebRequest.Get(url))
                    {
                        yield return request.Send();

                        if (!request.isError)
                        {
                            if (request.responseCode == 200)
                            {
                                File.WriteAllBytes(file, request.downloadHandler.data);
                                Debug.logger.Log("download", string.Format("url={0},file={1},elapsed time={2}ms", url, file, (DateTime.Now - lastTime).TotalMilliseconds));
                                if (onFileComplete != null)
                                {
                                    var progress = new DownloadProgressEventArgs();
                                    progress.totalFileCount = downloadList.Count;
                                    // One-based count: after the second of three files,
                                    // doneFileCount is 2 and totalFileCount is 3.
                                    progress.doneFileCount = listIndex + 1;
                                    progress.url = url;
                                    progress.file = file;
                                    onFileComplete(this, progress);
                                }
                                // Waits one frame before moving on to the next file.
                                yield return null;
                                break;
                            }
                            else
                            {
                                Debug.logger.LogWarning("download", string.Format("response code={0}, url={1}", request.responseCode, url));
                                if (onError != null)
                                {
                                    onError(this, EventArgs.Empty);
                                }
                                yield break; // if response code received, wrong... why retry
                            }
                        }
                        Debug.logger.LogWarning("download", string.Format("retry download. url={0},count={1}", url, i));
                        // This wait also follows the last failed attempt, before the retry-over
                        // error.
                        yield return new WaitForSeconds(retryWaitTime);
                    }
#pragma warning restore CS0618
                }
                // The loop ends with i below retryCount only through break, so i equal to
                // retryCount means every attempt failed. With retryCount 3, attempts 0, 1 and 2
                // have all run.
                if (i >= retryCount)
                {
#pragma warning disable CS0618
                    Debug.logger.LogError("download", string.Format("retry over. url={0}", url));
#pragma warning restore CS0618
                    if (onError != null)
                    {
                        onError(this, EventArgs.Empty);
                    }
                    yield break;
                }
                listIndex++;
            }

            if (onAllComplete != null)
            {
                onAllComplete(this, EventArgs.Empty);
            }
        }
    }
}

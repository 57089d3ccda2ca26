/*
 * Runs UnityWebRequest POST and GET calls as coroutines that report a success flag and the
 * response text through a callback. Callers must start them with StartCoroutine. The callback
 * fires once, after the request finishes and while the request is still undisposed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using CalbeTia.Object;

namespace CalbeTia.Net {
    public class APIManager : SingletonObject<APIManager> {
        /// <summary>
        /// headers must not be null, because the foreach throws on null; pass an empty dictionary
        /// when there are none.
        /// </summary>
        public IEnumerator PostRequest(string url, Dictionary<string,string> headers, WWWForm formData, System.Action<bool, string> callback, string contentType = null) {
            using (UnityWebRequest request = UnityWebRequest.Post(url, formData)) {
                foreach ( var header in headers ) {
                    request.SetRequestHeader(header.Key, header.Value);
                }
                // Only a non-null contentType replaces the content type that Post set on the
                // upload handler for the form.
                if(contentType != null) {
                    request.uploadHandler.contentType = contentType;
                }
                Debug.Log("startSend");
                yield return request.Send();
                Debug.Log("postRequest_Result::"+request.responseCode);
                Debug.Log("message::"+request.downloadHandler.text);
                // A transport error passes an empty string. A reply other than 200 passes false
                // with the body, so the caller can still read the server's message. Only 200
                // counts as success.
                if (request.isError) {
                    callback(false, string.Empty);
                } else {
                    if(request.responseCode != 200) {
                        callback(false, request.downloadHandler.text);
                    }else{
                        callback(true, request.downloadHandler.text);
                    }
                }
            }
            Debug.Log("finish");
        }
        public IEnumerator GetRequest(string url, Dictionary<string,string> headers, System.Action<bool, string> callback) {
            using (UnityWebRequest request = UnityWebRequest.Get(url)) {
                foreach ( var header in headers ) {
                    request.SetRequestHeader(header.Key, header.Value);
                }
                yield return request.Send();
                
                // Any reply that is not a transport error counts as success here, whatever its
                // status code.
                if (request.isError) {
                    callback(false, string.Empty);
                } else {
                    callback(true, request.downloadHandler.text);
                }
            }
        }

    }
}

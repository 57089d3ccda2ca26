/*
 * Fetches the time from an HTTP JSON time service and stores it in the static utcTime, shifted to
 * the device's local offset. GETUTCTime must run as a coroutine. On a transport error or a non-200
 * reply the stored value stays unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System;

namespace CalbeTia.Net {
    public class NTPTime {
        public string id;
        /// <summary>
        /// Read as seconds since 1970-01-01, possibly with a fractional part.
        /// </summary>
        public double st;
        public int next;
    }
    public class NTP : MonoBehaviour {

        public static DateTime utcTime = new DateTime(1970, 1, 1, 0, 0, 0);
        public static DateTime localTime = new DateTime(1970, 1, 1, 0, 0, 0);

        public static string ntpUrl = "http://ntp-a1.nict.go.jp/cgi-bin/json";

        public static IEnumerator GETUTCTime() {
            UnityWebRequest request = UnityWebRequest.Get(ntpUrl);
            yield return request.Send();
            
            if (request.isError)
            {
                Debug.Log(request.error);
            }
            else
            {
                if(request.responseCode == 200) {
                    utcTime = new DateTime(1970, 1, 1, 0, 0, 0);
                    string response = request.downloadHandler.text;
                    DateTime requestTime = DateTime.Now;
                    // The device's offset from UTC, which is added to the server time.
                    TimeSpan lag = DateTime.Now - DateTime.UtcNow;
                    NTPTime ntpTime = JsonUtility.FromJson<NTPTime>(response);
                    
                    // Example: st 1000.5 gives 1970-01-01 00:16:40.500, and with a +9 hour offset
                    // the stored value is 09:16:40.500. This local variable hides the static
                    // localTime, which stays unchanged here.
                    var localTime = utcTime.AddMilliseconds(ntpTime.st * 1000);
                    localTime += lag;
                    NTP.utcTime = localTime;
                }
            }
            request.Dispose();
        }
        public static void GETLocalTime() {
            localTime = DateTime.Now;
        }

    }
}

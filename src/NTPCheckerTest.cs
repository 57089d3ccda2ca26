/*
 * At Start, requests the current time as JSON from a web time service and logs the raw response
 * and the local and UTC clocks. The response is parsed into TimeCheck and st is treated as seconds
 * since the Unix epoch. That instant is shifted by the local UTC offset, and the gap between it
 * and the local clock is logged in milliseconds.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;

public class NTPCheckerTest : MonoBehaviour
{
    DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0);

    void Start()
    {
        StartCoroutine(GetUTCTime());
    }

	IEnumerator GetUTCTime()
	{
		UnityWebRequest request = UnityWebRequest.Get("http://ntp-a1.nict.go.jp/cgi-bin/json");
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
		}
		else if (request.responseCode == 200)
		{
			string responseData = request.downloadHandler.text;

            Debug.Log("responseDATA: "+responseData);

            Debug.Log("now: "+DateTime.Now);
            Debug.Log("utcNow: "+DateTime.UtcNow);
            DateTime nowTime = DateTime.Now;

            TimeSpan localSpan = DateTime.Now-DateTime.UtcNow;

			TimeCheck timeData = JsonUtility.FromJson<TimeCheck>(responseData);

            Debug.Log("timeDataId: "+timeData.id);
            Debug.Log("timeDataSt: "+timeData.st);
            Debug.Log("timeDataNext:  "+timeData.next);

            // st is in seconds and may be fractional, so it is scaled to milliseconds; e.g. 1.5
            // becomes 1500 ms after the epoch.
            DateTime availableTime = epoch.AddMilliseconds(timeData.st*1000);
            // Adding the local-minus-UTC span turns the server's UTC instant into local wall time
            // so it can be compared with DateTime.Now.
            availableTime += localSpan;

            Debug.Log(availableTime.ToString("yyyy/MM/dd HH:mm:ss"));
            TimeSpan utcNowTimeSpanMilliseconds = nowTime - availableTime;
            Debug.Log ("localSpanMilliSeconds: "+utcNowTimeSpanMilliseconds.TotalMilliseconds);
		}
		// Reached on both the error and the success path, so the request is released either way.
		request.Dispose();
	}
}

// Stand-in of the unity-webview plugin's WebViewObject: nothing is shown; it keeps the page,
// the margins and the visibility that the scripts hand it, for the player and the tests to read.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> onLoaded;
	public string url { get; private set; }
	public int[] margins { get; private set; }
	public bool visibility { get; private set; }

	public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
	{
		onLoaded = ld;
	}

	public void LoadURL(string url)
	{
		this.url = url;
		onLoaded?.Invoke(url);
	}

	public void SetMargins(int left, int top, int right, int bottom) { margins = new[] { left, top, right, bottom }; }
	public void SetVisibility(bool v) { visibility = v; }
}

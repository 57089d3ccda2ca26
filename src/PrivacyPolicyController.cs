/*
 * Shows the privacy policy page in an embedded web view and returns to the Title scene when OK is
 * pressed. Initialize first wires the OK button. It then works out pixel margins that place the
 * page inside a 640x800 reference frame fitted to the screen. Last, it adds the web view component
 * to the WebViewObject node, loads the page and makes it visible. The OK handler destroys that
 * same component before switching scenes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;

public class PrivacyPolicyController : CalbeTia.ControllerBase<CalbeTia.NullModel, PrivacyPolicyView> {

	private WebViewObject webViewObject;

	public override void Initialize()
	{

		Find("OkButton").GetComponent<Button>().onClick.AddListener(() =>
		{
			GameObject webViewObject = Find("WebViewObject");
			GameObject.Destroy(this.webViewObject);
			this.webViewObject = null;
			CalbeTia.SceneManager.LoadScene("Title", UnityEngine.SceneManagement.LoadSceneMode.Single);
		});

		// This is the reference frame. The page box sits 76 units in from each side and 94.5 units
		// from the top and bottom, and those units are scaled to screen pixels below.
		float navWidth = 640f;
		float navHeight = 800f;
		float dispRatio = (float)Screen.height / Screen.width;
		float navRatio = navHeight / navWidth;
		int top, bottom, left, right = 0;
		// When the frame is taller in proportion than the screen, it is fitted by height and the
		// spare width is split equally into extra left and right margins.
		if (navRatio > dispRatio)
		{
			float relative = navHeight / Screen.height;
			float width = navWidth / (Screen.width * relative);
			float margin = (Screen.width - Screen.width * width) / 2;
			bottom = (int)(94.5 * Screen.height / navHeight);
			top = (int)(94.5 * Screen.height / navHeight);
			left = (int)(76 * Screen.width / navWidth + margin);
			right = (int)(76 * Screen.width / navWidth + margin);
		}
		else
		{
			// The screen is taller than the frame, so the frame is fitted by width. For a
			// 1080x1920 screen: relative is 0.593, height is 0.703 and the vertical margin is 285.
			// That gives top and bottom of 226.8+285, truncated to 511, and left and right of 128.
			float relative = navWidth / Screen.width;
			float height = navHeight / (Screen.height * relative);
			float margin = (Screen.height - Screen.height * height) / 2;
			bottom = (int)(94.5 * Screen.height / navHeight + margin);
			top = (int)(94.5 * Screen.height / navHeight + margin);
			left = (int)(76 * Screen.width / navWidth);
			right = (int)(76 * Screen.width / navWidth);
		}

		GameObject webViewRoot = Find("WebViewObject");
		this.webViewObject = webViewRoot.AddComponent<WebViewObject>();
		this.webViewObject.Init(
			cb: (msg) =>
			{
				Debug.Log("msg : " + msg);
			},
			err: (msg) =>
			{
				Debug.Log("err msg : " + msg);
				throw new UnityException("Notice : webView Error");
			},
			ld: (msg) =>
			{
				Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
			},
			enableWKWebView: false
		);
		// The platform and language are set here, so the query always asks for the English android
		// page.
		string os = "android";

		string lang = CalbeTia.Localization.LangToShort(SystemLanguage.English);
		string url = "https://www.policy-site.example/001/"+ lang +"/privacy.html?appid=002&platform=" + os;

		webViewObject.LoadURL(url);
		// These are screen pixels, in left, top, right, bottom order.
		webViewObject.SetMargins(left, top, right, bottom);
		webViewObject.SetVisibility(true);

	}

}

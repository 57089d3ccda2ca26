using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the terms of service in a native web view over the 640x800 design frame, as the privacy
/// policy screen does; the OK button tears the view down before returning to Title.
/// </summary>
public class TermsOfServiceController : CalbeTia.ControllerBase<CalbeTia.NullModel, TermsOfServiceView> {

	private WebViewObject webViewObject;

	public override void Initialize()
	{
		Find("OkButton").GetComponent<Button>().onClick.AddListener(() =>
		{
			GameObject.Destroy(this.webViewObject);
			this.webViewObject = null;
			CalbeTia.SceneManager.LoadScene("Title", UnityEngine.SceneManagement.LoadSceneMode.Single);
		});

		var margins = new EulaController.ViewMarginsData();
		var init = new EulaController.ViewInitData();
		this.webViewObject = Find("WebViewObject").AddComponent<WebViewObject>();
		this.webViewObject.Init(init.cbAction, init.transparent, init.ua, init.errAction, init.ldAction, init.enableWKWebView);

		string lang = CalbeTia.Localization.LangToShort(SystemLanguage.English);
		webViewObject.LoadURL("https://www.policy-site.example/001/" + lang + "/terms.html?appid=002&platform=android");
		webViewObject.SetMargins(margins.left, margins.top, margins.right, margins.bottom);
		webViewObject.SetVisibility(true);
	}

}

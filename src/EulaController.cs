/*
 * Terms screen that shows a privacy policy page in a web view over the scene, inside margins
 * scaled to the screen. Agreeing destroys the web view's object, records consent and loads Title.
 * Declining hides the web view behind a dialog whose buttons either bring it back or quit the app.
 */
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.Object;
using CalbeTia.UI;

public class EulaController : ControllerBase<NullModel, EulaView>
{
    private WebViewObject webViewObject;

    private GameObject gObjWebViewObj;

    public override void Initialize()
    {
        // 同意するボタンを登録
        Find("AgreeButton").GetComponent<Button>().onClick.AddListener(OnAgree);
        // 「同意しない」ボタンを押したとき。
        Find("DisagreeButton").GetComponent<Button>().onClick.AddListener(OnDisagree);

        ViewMarginsData vmd = new ViewMarginsData();

        // プライバシーポリシーをWebViewで表示する
        gObjWebViewObj = Find("WebViewObject");
        // The web view is added at runtime as a component on the placeholder object, and OnAgree
        // destroys that object.
        webViewObject = gObjWebViewObj.AddComponent<WebViewObject>();

        ViewInitData vid = new ViewInitData();
        webViewObject.Init(vid.cbAction, vid.transparent, vid.ua, vid.errAction, vid.ldAction, vid.enableWKWebView);

        string plat = "android";
        // The page language is fixed to English and does not follow the user's setting.
        string lang = Localization.LangToShort(SystemLanguage.English);

        string targetUrl = "https://www.novelapp.example/001/" + lang + "/privacy.html?appid=002" + "&platform=" + plat;

        webViewObject.LoadURL(targetUrl);//URLを表示
        webViewObject.SetMargins(vmd.left, vmd.top, vmd.right, vmd.bottom);//上下左右の幅を指定して、Viewを表示するエリアを指定する
        webViewObject.SetVisibility(true);
    }

    ///<summary>「同意する」を押したとき</summary>
    private void OnAgree()
    {
        // WebView破棄
        gObjWebViewObj = Find("WebViewObject");
        GameObject.Destroy(gObjWebViewObj);
        webViewObject = null;

        // 規約条項の同意：UserDataにデータを追加する
        Terms.Confirm();

        //タイトルを起動
        SceneManager.LoadScene("Title");
    }

    ///<summary>「ゲームをしない」を押したとき</summary>
    private void OnDisagree()
    {
        // The web view is hidden while the dialog is up; the first button closes the dialog and
        // shows it again, and the second quits.
        webViewObject.SetVisibility(false);

        Dialog dialog = new Dialog();

        dialog.Show(Localization.GetText("0000-0010", UserData.global.mainLanguage), "", new DialogButton(Localization.GetText("0000-0002", UserData.global.mainLanguage), () =>
        {
            dialog.Close();
            webViewObject.SetVisibility(true);
        }), new DialogButton(Localization.GetText("0000-0001", UserData.global.mainLanguage), ExitApp));
    }

    private void ExitApp()
    {
        UnityEngine.Application.Quit();
    }

    /// <summary>
    /// Pixel margins that fit the web view to a 640x800 design area letterboxed inside the screen,
    /// inset 94.5 design pixels top and bottom and 76 left and right, scaled to the screen.
    /// </summary>
    public class ViewMarginsData
    {
        /// <summary>WebobjectのViewを上下左右見切らせないための余白データ</summary>
        public int bottom = 0;
        public int top = 0;
        public int left = 0;
        public int right = 0;

        /// <summary>
        /// 画面比率に合わせた余白処理
        /// </summary>
        public ViewMarginsData()
        {
            //開発時の解像度640×800を想定した余白作成
            float base_width = 640;
            float base_height = 800;
            float screenRatio = (float)Screen.height / Screen.width;
            float baseRatio = base_height / base_width;
            bottom = 0;
            top = 0;
            left = 0;
            right = 0;
            // A screen wider than the design ratio gets extra side margins: at 1280x800 the ratio
            // 0.625 is below 1.25, r1 = 1, s1 = 0.5 and newPX = 320, so left and right are 152 +
            // 320 = 472 and top and bottom are 94.
            if (baseRatio > screenRatio)
            {
                float r1 = base_height / Screen.height;
                float s1 = base_width / (Screen.width * r1);
                float newPX = (Screen.width - Screen.width * s1) / 2f;
                bottom = (int)(94.5f * Screen.height / base_height);
                top = (int)(94.5f * Screen.height / base_height);
                left = (int)(76f * Screen.width / base_width + newPX);
                right = (int)(76f * Screen.width / base_width + newPX);
            }
            else
            {
                // A taller screen gets extra top and bottom margins instead: at 640x1600, r2 = 1,
                // s2 = 0.5 and newPY = 400, so top and bottom are 189 + 400 = 589 and left and
                // right are 76.
                float r2 = base_width / Screen.width;
                float s2 = base_height / (Screen.height * r2);
                float newPY = (Screen.height - Screen.height * s2) / 2f;
                bottom = (int)(94.5f * Screen.height / base_height + newPY);
                top = (int)(94.5f * Screen.height / base_height + newPY);
                left = (int)(76f * Screen.width / base_width);
                right = (int)(76f * Screen.width / base_width);
            }
        }
    }

    /// <summary>
    /// Callbacks and options passed to the web view's Init: messages and load events are logged,
    /// and an error is logged and then thrown as a UnityException.
    /// </summary>
    public class ViewInitData
    {
        public System.Action<string> cbAction;

        public readonly bool transparent = false;

        public readonly string ua = string.Empty;
        public readonly bool enableWKWebView = false;

        public System.Action<string> errAction;
        public System.Action<string> ldAction;

        public ViewInitData()
        {
            cbAction = (string msg) =>
            {
                Debug.Log("msg : " + msg);
            };

            errAction = (string msg) =>
            {
                Debug.Log("err msg : " + msg);
                throw new UnityException("Notice : webView Error");
            };

            ldAction = (string msg) =>
            {
                Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
            };
        }
    }
}

/*
 * Builds a modal dialog entirely from code. Initialize creates an inactive screen-space canvas
 * holding a translucent full-screen overlay, a sliced-sprite window, a title, a self-sizing
 * message and a horizontal row of buttons, all sized from the values in setting. Create runs the
 * PreInitialize and PostInitialize hooks around Initialize, then fills in the title, the message,
 * and each button's label, click action and optional sprite. Show activates the canvas. Resize is
 * triggered through the message's ContentSizeNotify event and recomputes the window size from the
 * measured title, message and button row. Close destroys the whole hierarchy built by Initialize.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CalbeTia.UI
{
    /// <summary>
    /// ダイアログ
    /// </summary>
    public class Dialog
    {
        /// <summary>
        /// ダイアログに使用される親GameObject
        /// </summary>
        protected GameObject baseObject = null;

        /// <summary>
        /// カバー用の半透明
        /// </summary>
        protected GameObject overlay = null;

        /// <summary>
        /// ダイアログの窓としての白い長方形の場所
        /// </summary>
        protected GameObject window = null;

        /// <summary>
        /// タイトル
        /// </summary>
        protected GameObject title = null;

        /// <summary>
        /// メッセージ
        /// </summary>
        protected GameObject message = null;

        /// <summary>
        /// ボタンを横に並べるGameObject
        /// </summary>
        protected GameObject buttonGroup = null;

        /// <summary>
        /// ダイアログ上のボタン
        /// </summary>
        protected List<GameObject> button = new List<GameObject>();

        /// <summary>
        /// ダイアログの各種設定
        /// 値を調整して見た目を変える場合はInitialize()よりも前にこの値を調整する
        /// </summary>
        public DialogSetting setting = new DialogSetting();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Dialog()
        {
            // These defaults are applied to setting before any Initialize call. A null font falls
            // back to the built-in Arial in GetFont, and a null background or button image leaves
            // the window and buttons as plain colored rectangles.
            setting.font = null;
            setting.backgroundImage = null;
            setting.buttonImage = null;

            // CreateButton gives every button this size, and Resize multiplies the width by the
            // button count to size the row.
            setting.buttonWidth = 150;
            setting.buttonHeight = 60;

            // Resize adds messageHMargin on both the left and right of the widest content, and
            // counts messageVMargin twice in the window height.
            setting.messageHMargin = 20;
            setting.messageVMargin = 30;

            // With these values the title's center sits 40 units below the window top (50 / -2 -
            // 15), so the title spans from 15 to 65 below the top edge; Resize also adds both
            // values to the window height.
            setting.titleTopMargin = 15;
            setting.titleHeight = 50;

            // This is the gap between the window's bottom edge and the button row. It is used both
            // when the row is placed and in Resize's height.
            setting.buttonsBottomMargin = 20;

            // The colors and font sizes are passed to CreateText for the title, the message and
            // the button labels.
            setting.titleColor = Color.black;
            setting.titleFontSize = 24;

            setting.messageColor = Color.black;
            setting.messageFontSize = 24;

            setting.buttonColor = Color.black;
            setting.buttonFontSize = 24;
        }

        /// <summary>
        /// ダイアログを初期化
        /// </summary>
        /// <param name="buttonCount">ボタンの数</param>
        public void Initialize(int buttonCount = 0)
        {
            //baseObjectを生成
            baseObject = new GameObject("Dialog", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            // Everything is built under this inactive object and stays hidden until Show activates
            // it. It is also why Create reads button labels with includeInactive set.
            baseObject.SetActive(false);//描写負荷軽減のためにアタッチ時や、アタッチ後に処理全体を通して非アクティブにしておく
            RectTransform rectTransform;

            //BaseObjectのコンポーネントを設定する
            Canvas canvas = baseObject.GetComponent<Canvas>();
            // ScreenSpaceCamera with sortingOrder 1000 draws the dialog in front of canvases that
            // have a lower sorting order.
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = Camera.current;
            canvas.sortingOrder = 1000;
            CanvasScaler canvasScaler = baseObject.GetComponent<CanvasScaler>();
            // UI units scale with the screen against a 960x540 reference, so the fixed sizes below
            // are in that reference space; the 480x270 window starts at half the reference width
            // and height.
            canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            canvasScaler.referenceResolution = new Vector2(960, 540);//※ここを書き換えると誰かが迷子になる可能性があるので注意

            //オーバーレイ用の黒い板を表示
            overlay = new GameObject("Overlay", typeof(RectTransform), typeof(CanvasRenderer));
            overlay.transform.SetParent(baseObject.transform);
            Image overlayImage = overlay.AddComponent<Image>();
            overlayImage.color = new Color(0, 0, 0, 0.3f);
            // GetRectTransform resets the rect, so the stretch values are set after it. Anchors
            // 0..1 with a zero sizeDelta make the 30% black overlay cover the whole canvas.
            rectTransform = GetRectTransform(overlay);
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.localPosition = Vector3.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.anchorMin = Vector2.zero;

            //window用の白い長方形を表示
            window = new GameObject("Window", typeof(RectTransform), typeof(CanvasRenderer));
            window.transform.SetParent(baseObject.transform);
            Image windowImage = window.AddComponent<Image>();
            windowImage.color = Color.white;
            // The Sliced type keeps the sprite's borders intact when Resize stretches the window.
            // With no sprite, the window is a plain white rectangle.
            windowImage.sprite = setting.backgroundImage;
            windowImage.type = Image.Type.Sliced;
            windowImage.fillCenter = true;
            rectTransform = GetRectTransform(window);
            rectTransform.sizeDelta = new Vector2(480, 270);//高さと幅は使用するフォントの状態やパソコンの機種により上手く見えない可能性があるので微調整を

            //window上にタイトルを配置
            float titleYPos = setting.titleHeight / -2 - setting.titleTopMargin;
            // The title is anchored across the full top edge with zero extra width, so it is as
            // wide as the window. Its center is titleHeight / 2 + titleTopMargin below the top,
            // which is -40 with the defaults (-25 - 15).
            title = CreateText(window.transform, "Title", "タイトル文字列", TextAnchor.MiddleCenter, setting.titleFontSize, setting.titleColor);
            rectTransform = GetRectTransform(title);
            rectTransform.localPosition = new Vector3(0, titleYPos, 0);
            rectTransform.sizeDelta = new Vector2(0, setting.titleHeight);
            rectTransform.anchorMin = new Vector2(0, 1);
            rectTransform.anchorMax = new Vector2(1, 1);

            //window上にメッセージを配置
            titleYPos = titleYPos - setting.titleHeight - setting.titleHeight / 2 - setting.messageVMargin;
            // titleYPos is reused for the message: -40 - 50 - 25 - 30 = -145 with the defaults,
            // measured from the window center because the message keeps centered anchors. Resize
            // later replaces this position, and Create replaces the placeholder text.
            message = CreateText(window.transform, "Message", "メッセージ1\nメッセージ2\nメッセージ3", TextAnchor.UpperCenter, setting.messageFontSize, setting.messageColor);
            ContentSizeNotify contentSizeNotify = message.AddComponent<ContentSizeNotify>();//上手く文字列の高さが調整されないのでサイズ調整用のスクリプトをアタッチ（これは自作）
            // Each dimension change on the message reaches OnRectTransformDimensionsChange, which
            // calls Resize, so the window follows the fitted text size.
            contentSizeNotify.RectTransformDimensionsChange += OnRectTransformDimensionsChange;
            // PreferredSize on both axes makes the message rect take the size of its text, and
            // that measured size is what Resize reads.
            ContentSizeFitter contentSizeFitter = message.AddComponent<ContentSizeFitter>();
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            rectTransform = GetRectTransform(message);
            rectTransform.localPosition = new Vector3(0, titleYPos, 0);

            //window上にボタンを配置
            buttonGroup = new GameObject("Buttons", typeof(RectTransform), typeof(HorizontalLayoutGroup));
            buttonGroup.transform.SetParent(window.transform);
            rectTransform = GetRectTransform(buttonGroup);
            // The 360x60 size is only a starting value; Resize overwrites the row width from the
            // button count.
            rectTransform.sizeDelta = new Vector2(360, 60);
            // With bottom-center anchors, the row's center sits half its height plus
            // buttonsBottomMargin above the window bottom, which is 30 + 20 = 50 with the
            // defaults.
            rectTransform.localPosition = new Vector3(0, rectTransform.sizeDelta.y / 2 + setting.buttonsBottomMargin, 0);
            rectTransform.anchorMin = new Vector2(0.5f, 0);
            rectTransform.anchorMax = new Vector2(0.5f, 0);
            HorizontalLayoutGroup horizontalLayoutGroup = buttonGroup.GetComponent<HorizontalLayoutGroup>();
            // Children are laid out left to right with 50 units between them. Resize reads this
            // spacing back to size the row.
            horizontalLayoutGroup.childAlignment = TextAnchor.LowerCenter;
            horizontalLayoutGroup.spacing = 50;

            //buttonCountの数だけボタンを設置
            button.Clear();
            // Buttons are named Button01, Button02 and so on, counting from 1, and labelled Text1,
            // Text2 until Create overwrites the labels.
            for (int i = 1; i <= buttonCount; i++)
            {
                button.Add(CreateButton(buttonGroup.transform, "Button0" + i, "Text" + i));
            }
        }

        /// <summary>
        /// This handler is hooked to the message's ContentSizeNotify event in Initialize.
        /// </summary>
        protected void OnRectTransformDimensionsChange(object sender, EventArgs e)
        {
            var rect = message.GetComponent<RectTransform>();
            // A zero width or height means the text has not been measured yet. Resizing at that
            // point would size the window without the message, so the call is skipped.
            if (rect.rect.width == 0 || rect.rect.height == 0)
            {
                return;
            }
            Resize();
        }

        /// <summary>
        /// RectTransformの各種値を安全な値にして返す
        /// </summary>
        /// <param name="gameObject"></param>
        /// <returns></returns>
        protected RectTransform GetRectTransform(GameObject gameObject)
        {
            // Resets the rect to a centered, zero-sized element with no rotation and unit scale,
            // then returns it. Callers must set anchors, size and position after this call,
            // because any value set before it is overwritten.
            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
            rectTransform.localEulerAngles = Vector3.zero;
            rectTransform.localScale = Vector3.one;
            rectTransform.position = Vector3.zero;
            rectTransform.localPosition = Vector3.zero;
            rectTransform.anchoredPosition = Vector2.zero;
            rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            // With centered anchors, a zero sizeDelta gives a zero-size rect. With stretched
            // anchors set afterwards by the caller, it means exactly the parent's size, which the
            // overlay and the button labels rely on.
            rectTransform.sizeDelta = Vector2.zero;
            return rectTransform;
        }

        /// <summary>
        /// ダイアログ上に文字を設置
        /// </summary>
        /// <param name="name">オブジェクト名</param>
        /// <param name="defaultText">初期の文字</param>
        /// <param name="anchor">文字を置く位置（内容はTextAnchorを参照）</param>
        /// <param name="size">文字のサイズ</param>
        /// <param name="color">文字の色</param>
        /// <returns></returns>
        protected GameObject CreateText(Transform parent, string name, string defaultText, TextAnchor anchor, int size, Color color)
        {
            // No RectTransform is listed here. GetRectTransform still finds one on text objects
            // because the UI Text component requires it.
            GameObject gameObject = new GameObject(name, typeof(UnityEngine.UI.Text));
            gameObject.transform.SetParent(parent);
            UnityEngine.UI.Text text = gameObject.GetComponent<UnityEngine.UI.Text>();
            // The font is resolved when the text is created, so changing setting.font after
            // Initialize does not affect existing texts.
            text.font = GetFont();
            text.fontSize = size;
            text.alignment = anchor;
            text.text = defaultText;
            text.color = color;
            return gameObject;
        }

        /// <summary>
        /// ダイアログ上にボタンを作成
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="name"></param>
        /// <param name="defaultText"></param>
        /// <returns>作成されたボタン</returns>
        protected GameObject CreateButton(Transform parent, string name, string defaultText = "")
        {
            //ボタンを作成
            GameObject gameObject = new GameObject(name, typeof(RectTransform), typeof(CanvasRenderer), typeof(Image), typeof(Button));
            // The button is anchored to its parent's top-left corner, and the layout group then
            // places it in the row.
            gameObject.transform.SetParent(parent);
            RectTransform rectTransform = GetRectTransform(gameObject);
            rectTransform.anchorMin = new Vector2(0, 1);
            rectTransform.anchorMax = new Vector2(0, 1);
            rectTransform.sizeDelta = new Vector2(setting.buttonWidth, setting.buttonHeight);

            //ボタン上に文字を設置
            GameObject textObject = CreateText(gameObject.transform, "Text", defaultText, TextAnchor.MiddleCenter, setting.buttonFontSize, setting.buttonColor);

            //ボタン（Image）の設定
            Image buttonImage = gameObject.GetComponent<Image>();
            buttonImage.fillCenter = true;
            buttonImage.type = Image.Type.Sliced;
            // setting.buttonImage is the default sprite for every button. Create replaces it with
            // a DialogButton's own sprite when one is given.
            buttonImage.sprite = setting.buttonImage;

            //文字はボタンの大きさに合うように修正
            rectTransform = GetRectTransform(textObject);
            // Anchors 0..1 on top of GetRectTransform's zero sizeDelta make the label fill the
            // button exactly, and MiddleCenter centers the text within it.
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.anchorMax = new Vector2(1, 1);
            return gameObject;
        }

        /// <summary>
        /// DialogSettingのFontがnullか存在しない場合はデフォルトフォント（Arial.ttf）を返す
        /// </summary>
        /// <returns></returns>
        protected Font GetFont()
        {
            // The built-in Arial is loaded through Resources.GetBuiltinResource whenever
            // setting.font is null.
            return (setting.font == null) ? Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font : setting.font;
        }

        /// <summary>
        /// シーン上にダイアログを表示
        /// </summary>
        /// <param name="message">ダイアログ上に表示する文字列</param>
        /// <param name="buttons">DialogButtonの配列の数だけボタンを表示（DialogButton.textがボタンの文字列となる）</param>
        /// <param name="title">ダイアログ上に表示するタイトル文字列</param>
        public void Show(string message, string title, params DialogButton[] buttons)
        {
            // Builds the dialog and makes it visible in one call. Each call goes through
            // Initialize and so builds a new hierarchy.
            Create(message, title, buttons);
            Show();
        }

        /// <summary>
        /// ダイアログを表示
        /// </summary>
        public void Show()
        {
            // Only Initialize sets baseObject, so showing before Create or Initialize throws
            // instead of doing nothing.
            if (baseObject == null)
            {
                //まだDialog.Create()が呼ばれていないのでバグ
                throw new UnityException("not create dialog");
            }
            baseObject.SetActive(true);
        }

        /// <summary>
        /// ダイアログを生成
        /// </summary>
        /// <param name="message"></param>
        /// <param name="buttons"></param>
        /// <param name="title"></param>
        public void Create(string message, string title, DialogButton[] buttons)
        {
            // Order matters here. A subclass can adjust setting in PreInitialize before Initialize
            // reads it, and PostInitialize runs after the hierarchy exists but before the texts
            // and buttons are filled in.
            PreInitialize();

            // One button is created per DialogButton. An empty array leaves no buttons, and Resize
            // then gives the row zero width.
            Initialize(buttons.Length);
            PostInitialize();

            // this. is needed because the parameters share the field names.
            this.title.GetComponent<UnityEngine.UI.Text>().text = title;
            this.message.GetComponent<UnityEngine.UI.Text>().text = message;

            // Initialize leaves only this call's buttons in the list, so index i lines up with
            // buttons[i].
            for (int i = 0; i < buttons.Length; i++)
            {
                // The listener is added to a freshly created Button, so each button carries only
                // this call's action.
                button[i].GetComponent<Button>().onClick.AddListener(buttons[i].action);
                // includeInactive must be true because the dialog is still inactive here, and
                // GetComponentInChildren otherwise skips inactive objects.
                button[i].GetComponentInChildren<UnityEngine.UI.Text>(true).text = buttons[i].text;
                // Without a sprite, the button keeps setting.buttonImage.
                if (buttons[i].sprite != null)
                {
                    button[i].GetComponent<Image>().sprite = buttons[i].sprite;
                }
            }
        }

        /// <summary>
        /// windowのサイズを調整
        /// </summary>
        void Resize()
        {
            //buttonの横幅（実際の横幅を計算）
            float spacing = buttonGroup.GetComponent<HorizontalLayoutGroup>().spacing;
            // Only the gaps between buttons count: two buttons give 50, three give 100, and zero
            // or one give none.
            spacing = (button.Count > 1) ? spacing * (button.Count - 1) : 0;
            // The row width is buttonWidth times the count plus the gaps, for example 150 * 2 + 50
            // = 350 for two buttons.
            buttonGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(setting.buttonWidth * button.Count + spacing, setting.buttonHeight);

            //和算用にサイズを取得
            Rect buttonsRect = buttonGroup.GetComponent<RectTransform>().rect;
            Rect messageRect = message.GetComponent<RectTransform>().rect;
            // With the defaults, the height is title 50 + 15 + message height + 30 * 2 + row 60 +
            // 20, that is message height + 205. The width is the larger of the message and row
            // widths plus 20 on each side. A 300-wide, 90-tall message over two buttons therefore
            // gives a 390 x 295 window.
            Rect titleRect = title.GetComponent<RectTransform>().rect;

            //windowサイズは、titleの高さ+margin+messageの高さ+margin+buttongroupの高さ+margin （hMarginは左右）

            //高さを合算
            float h = titleRect.height + setting.titleTopMargin + messageRect.height + setting.messageVMargin * 2 + buttonsRect.height + setting.buttonsBottomMargin;
            //messageとbutton（一番横幅が大きいもの）の大きさを比較してwindowの横幅を決定
            float w = (messageRect.width > (buttonsRect.width)) ? messageRect.width : buttonsRect.width;

            //最大の長さが決まったので設定
            window.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(w + setting.messageHMargin * 2, h);
            // Moves the message to messageVMargin / 2 above the window center, 15 with the
            // defaults, replacing the position Initialize gave it.
            message.GetComponent<RectTransform>().localPosition = new Vector3(0, setting.messageVMargin / 2, 0);
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        public void Close()
        {
            // The overlay, window, texts and buttons are all children of baseObject, so they are
            // destroyed with it; Destroy takes effect after the current frame's update.
            UnityEngine.Object.Destroy(baseObject);
        }

        /// <summary>
        /// 派生クラスで初期化前に行う処理
        /// </summary>
        public virtual void PreInitialize()
        {
        }

        /// <summary>
        /// 派生クラスで初期化後に行う処理
        /// </summary>
        public virtual void PostInitialize()
        {
        }
    }
}

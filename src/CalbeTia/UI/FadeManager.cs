/*
 * Fades the screen by stretching a small solid-colored sprite over the view on the singleton
 * FadeManager object and animating its alpha each frame. Fade records the start and end alpha, the
 * duration and the completion handler, rebuilds the sprite, and enables the component. Update runs
 * only while the component is enabled: it moves alpha toward the end value, then disables itself
 * and raises onComplete once the distance covered reaches the requested difference. Reverse swaps
 * the start and end values to run the last fade backwards. A Fade call made while one is running
 * is ignored.
 */
using System;
using UnityEngine;

namespace CalbeTia.UI
{
	/// <summary>
	/// フェードを管理するクラス
	/// ***Android固有の問題かもしれないDestroyOnLoad()でFadeObjのRendererが生成され保存されてしまう。
	/// これを回避するためにリロード後別途生成した。立ち絵の画像が先にロードされるよう生成時間を調整している。***
	/// </summary>
	public class FadeManager : CalbeTia.Object.SingletonMonoBehaviour<FadeManager>
	{
		private SpriteRenderer gameRenderer;
		private float durationTime = 1f;
		private float diffValue = 1.0f;
		private float startValue;
		private float endValue;
		private Color screenColor;
		private float diffValueAbs;

		public event EventHandler onComplete;

        protected override void Awake()
        {
            base.Awake();
			// The component starts disabled so that Update does nothing until a fade is requested.
			enabled = false;
        }

		public static void Fade(Color color, float fromAlpha, float toAlpha, float time, EventHandler handler)
		{
			// enabled doubles as the "fade running" flag. A request arriving during a fade is
			// dropped, and its handler is never called.
			if (Instance.enabled == true)
			{
                UnityEngine.Debug.Log("enabled true finish");
				return;
			}
            
            int texWidth = 4;
            int texHeight = 4;

            //開始、終了時の値を設定
            Instance.startValue = fromAlpha;
            Instance.endValue = toAlpha;
            // The tint is white with the start alpha, so the sprite shows the texture's color
            // unchanged and only the alpha animates.
            Instance.screenColor = new Color(1, 1, 1, fromAlpha);

            //設定した色でフェードを初期化
            Instance.durationTime = time;
            Instance.diffValue = toAlpha - fromAlpha;
            Instance.diffValueAbs = Mathf.Abs(Instance.diffValue);
            Instance.transform.position = new Vector3(Screen.width / 2.0f / 100f * -1f, Screen.height / 2.0f / 100f * -1f, 1);
            Instance.transform.localScale = new Vector3(Screen.width / texWidth, Screen.height / texHeight, 0);

            //スプライトを作成し色で塗りつぶす
            Texture2D fadeTexture = new Texture2D(texWidth, texHeight);
            for (int y = 0; y < texWidth; y++)
            {
                for (int x = 0; x < texHeight; x++)
                {
                    fadeTexture.SetPixel(x, y, color);
                }
            }
            fadeTexture.Apply();
            Rect rect = new Rect(0, 0, texWidth, texHeight);
            if (Instance.gameRenderer == null)
            {
                Instance.gameRenderer = Instance.gameObject.AddComponent<SpriteRenderer>();
                Instance.gameRenderer.name = "Sprite Renderer";
            }
            // The previous fade's sprite and texture are released before new ones replace them.
            if (Instance.gameRenderer.sprite != null)
            {
                Destroy(Instance.gameRenderer.sprite.texture);
                Destroy(Instance.gameRenderer.sprite);
            }
            // Pivot (0, 0) puts the sprite's bottom-left corner at the object's position.
            Instance.gameRenderer.sprite = Sprite.Create(fadeTexture, rect, new Vector2(0, 0));
            Instance.gameRenderer.color = Instance.screenColor;
            Instance.gameObject.name = "FadeManager";
			Instance.gameRenderer.sortingOrder = 2000;//他の全てのスプライトより前面で表示するように指定

			//終了時の処理を設定
			Instance.onComplete = null;
			Instance.onComplete += handler;

			//enabled = true;で開始
			Instance.enabled = true;
		}

        public void Update()
        {
            //色を変更し更新
            screenColor.a += diffValue * Time.deltaTime / durationTime;
            screenColor.a = Mathf.Clamp01(screenColor.a);
            gameRenderer.color = screenColor;

            //時が来たら動作を止めて完了イベントを呼び出す
			if (Mathf.Abs(screenColor.a - startValue) >= diffValueAbs)
            {
				enabled = false;
				if (onComplete != null) {
					onComplete(this, new EventArgs());
				}
            }
        }

		/// <summary>
		/// fade toを逆行する
		/// </summary>
		public static void Reverse(EventHandler handler = null)
		{
			// Reuses the sprite, duration and current alpha of the last fade; only the direction
			// and the handler change. It does not check enabled before starting.
			float tmpValue = Instance.startValue;

			Instance.startValue = Instance.endValue;
			Instance.endValue = tmpValue;
			Instance.diffValue = Instance.endValue - Instance.startValue;
			Instance.diffValueAbs = Mathf.Abs(Instance.diffValue);
			Instance.onComplete = null;
			Instance.onComplete += handler;

			Instance.enabled = true;
		}

		/// <summary>
		/// フェードインさせる
		/// </summary>
		/// <param name="time"></param>
		/// <param name="handler"></param>
		public static void FadeIn(float time = 1f, EventHandler handler = null) {
			// Goes from alpha 0 to 1 on a black sprite, so the screen ends fully covered in black.
			Fade(Color.black, 0f, 1f, time, handler);
		}
		/// <summary>
		/// フェードアウトさせる
		/// </summary>
		/// <param name="time">時間</param>
		/// <param name="handler">呼ぶイベント</param>
		public static void FadeOut(float time = 1f, EventHandler handler = null) {
			// Goes from alpha 1 to 0, uncovering the screen.
			Fade(Color.black, 1f, 0f, time, handler);
		}
	}
}

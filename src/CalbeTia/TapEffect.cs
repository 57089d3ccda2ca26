/*
 * Plays a particle effect wherever the screen is tapped or clicked. Initialize builds a dedicated
 * screen-space canvas once per scene and hooks DoEffect to the Mouse0 key event. DoEffect then
 * spawns a copy of the loaded prefab under that canvas at the pointer position. The singleton
 * instance holds the prefab, the canvas transform, the centre offset and the last play time that
 * both static methods share, so Initialize must run before the first tap.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia.Object;
using CalbeTia.Input;

namespace CalbeTia
{
	/// <summary>
	/// タップした位置にエフェクトを表示する
	/// </summary>
	public class TapEffect : SingletonObject<TapEffect>
	{
		/// <summary>
		/// Prefab loaded from Resources; every tap instantiates a copy of it rather than reusing
		/// one object.
		/// </summary>
		private GameObject effect;
		private Canvas canvas;
		private RectTransform canvasRectTransform;
		private Vector3 diffPos;
		private DateTime latestTime;
		/// <summary>
		/// Applied to the prefab's particle renderer in Initialize, so every later copy draws above
		/// lower-ordered UI.
		/// </summary>
		private int sortingOrder = 9999;

		public TapEffect()
		{
			effect = Resources.Load("TapEffect") as GameObject;
			// Screen centre in pixels, taken once when the singleton is built, using integer
			// division (1920x1080 gives 960,540). It converts the bottom-left-based mouse position
			// into coordinates relative to the canvas centre.
			diffPos = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
			// Starting at construction time means a tap within 75 ms of the singleton being
			// created is ignored.
			latestTime = DateTime.Now;
		}

		/// <summary>
		/// エフェクト用キャンバスを生成し、タップ時のイベントを登録する
		/// </summary>
		public static void Initialize()
		{
			// A canvas already found by this name means this scene is set up, and the method
			// returns without re-registering the handler.
			GameObject canvasObject = GameObject.Find("TapEffectCanvas");
			if (canvasObject != null)
			{
				return;
			}

			canvasObject = new GameObject("TapEffectCanvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
			Canvas effectCanvas = canvasObject.GetComponent<Canvas>();
			effectCanvas.worldCamera = Camera.main;
			effectCanvas.renderMode = RenderMode.ScreenSpaceCamera;

			CanvasScaler scaler = canvasObject.GetComponent<CanvasScaler>();
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			// With the reference resolution equal to the current screen size the scaler's factor
			// is 1, so canvas units match the pixel offsets computed in DoEffect.
			scaler.referenceResolution = new Vector2(Screen.width, Screen.height);

			I.effect.GetComponent<ParticleSystem>().GetComponent<ParticleSystemRenderer>().sortingOrder = I.sortingOrder;
			I.canvasRectTransform = canvasObject.GetComponent<RectTransform>();

			// The key must exist in the dictionary before the indexer can be combined with a
			// handler.
			if (!InputManager.KeyInput.keyEventList.ContainsKey(KeyCode.Mouse0))
			{
				InputManager.KeyInput.keyEventList.Add(KeyCode.Mouse0, null);
			}
			// Removing before adding keeps DoEffect subscribed exactly once even if it was already
			// attached.
			InputManager.KeyInput.keyEventList[KeyCode.Mouse0] -= DoEffect;
			InputManager.KeyInput.keyEventList[KeyCode.Mouse0] += DoEffect;
		}

		/// <summary>
		/// タップ位置にエフェクトを再生する
		/// </summary>
		public static void DoEffect(object target, KeyInputEventArgs e)
		{
			// Throttles effects to at most one per 75 ms; skipped taps do not update latestTime.
			if ((DateTime.Now - I.latestTime).TotalMilliseconds < 75)
			{
				return;
			}

			Vector3 tapPosition = UnityEngine.Input.mousePosition;
			GameObject effectObject = UnityEngine.Object.Instantiate(I.effect);
			ParticleSystem particle = effectObject.GetComponent<ParticleSystem>();
			Transform effectTransform = particle.GetComponent<Transform>();
			effectTransform.SetParent(I.canvasRectTransform);
			// Example: a tap at (1000,600) on a 1920x1080 screen lands at local (40,60) from the
			// canvas centre.
			effectTransform.localPosition = tapPosition - I.diffPos;
			effectTransform.localScale = Vector3.one;
			particle.Play();
			// The clone is removed after one cycle of the particle system's main duration.
			UnityEngine.Object.Destroy(effectObject, particle.main.duration);

			I.latestTime = DateTime.Now;
		}
	}
}

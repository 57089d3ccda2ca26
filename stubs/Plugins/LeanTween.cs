// Stand-in of the LeanTween plugin: value, alpha and move tweens that advance with the frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
	public int id { get; internal set; }
	internal float from, to, time, passed;
	internal bool pingPong;
	internal GameObject owner;
	internal Action<float> apply;
	internal Action<float, float> onUpdateRatio;
	internal Action onComplete;

	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setOnUpdateRatio(Action<float, float> onUpdate) { onUpdateRatio = onUpdate; return this; }
	public LTDescr setLoopPingPong() { pingPong = true; return this; }

	/// <summary>Moves the tween on by dt seconds; true when it has ended.</summary>
	internal bool Advance(float dt)
	{
		passed += dt;
		float ratio = time <= 0 ? 1f : Mathf.Clamp01(passed / time);
		if (pingPong && time > 0) { float cycle = passed / time % 2f; ratio = cycle <= 1f ? cycle : 2f - cycle; }
		float value = from + (to - from) * ratio;
		apply?.Invoke(value);
		onUpdateRatio?.Invoke(value, ratio);
		return !pingPong && passed >= time;
	}
}

public class LeanTween : MonoBehaviour
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;
	static LeanTween runner;

	static LTDescr Add(GameObject owner, float from, float to, float time, Action<float> apply)
	{
		if (runner == null)
		{
			var go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		var d = new LTDescr { id = ++lastId, owner = owner, from = from, to = to, time = time, apply = apply };
		tweens.Add(d);
		return d;
	}

	void Update()
	{
		foreach (var d in tweens.ToArray())
		{
			if (!tweens.Contains(d)) continue;
			if (d.owner is object && d.owner == null) { tweens.Remove(d); continue; }
			if (d.Advance(Time.deltaTime))
			{
				tweens.Remove(d);
				d.onComplete?.Invoke();
			}
		}
	}

	public static LTDescr value(float from, float to, float time) { return Add(null, from, to, time, null); }
	public static LTDescr value(GameObject gameObject, Action<float, float> callOnUpdateRatio, float from, float to, float time)
	{
		return Add(gameObject, from, to, time, null).setOnUpdateRatio(callOnUpdateRatio);
	}

	/// <summary>Fades the Image on the object from its current alpha.</summary>
	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		var image = rectTrans.GetComponent<Image>();
		return Add(rectTrans.gameObject, image.color.a, to, time, a => { var c = image.color; c.a = a; image.color = c; });
	}

	/// <summary>Fades the Text on the object from its current alpha.</summary>
	public static LTDescr alphaText(RectTransform rectTransform, float to, float time)
	{
		var text = rectTransform.GetComponent<Text>();
		return Add(rectTransform.gameObject, text.color.a, to, time, a => { var c = text.color; c.a = a; text.color = c; });
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		var tr = gameObject.transform;
		var start = tr.localPosition;
		return Add(gameObject, 0, 1, time, r => tr.localPosition = start + (to - start) * r);
	}

	public static bool isTweening(int uniqueId) { return tweens.Exists(d => d.id == uniqueId); }
	public static void cancel(int uniqueId) { tweens.RemoveAll(d => d.id == uniqueId); }
	public static void cancel(GameObject gameObject, bool callOnComplete)
	{
		foreach (var d in tweens.FindAll(t => t.owner == gameObject))
		{
			tweens.Remove(d);
			if (callOnComplete) d.onComplete?.Invoke();
		}
	}
	public static void cancelAll() { tweens.Clear(); }
	public static void reset() { tweens.Clear(); }
}

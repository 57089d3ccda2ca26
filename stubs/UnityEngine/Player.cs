// Stand-in of the Unity engine: the player loop that Unity runs and the scripts never see.
// The start program and the tests drive it: Player.Step() runs one frame of simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeAt;
		internal bool done;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		/// <summary>
		/// Progress is only ever 0 or 1 here; Unity reports values in between while an operation
		/// runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	/// <summary>
	/// The frame loop of the stand-in player: simulated time, Start/Update, coroutines, deferred destruction and scene loads.
	/// </summary>
	public static class Player
	{
		/// <summary>Simulated seconds per frame.</summary>
		public const float FrameTime = 1f / 30f;
		public static float time { get; private set; }
		public static bool quitRequested { get; internal set; }

		internal static Scene? creatingScene;
		internal static bool building;
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Action> pendingSceneOps = new List<Action>();

		/// <summary>The loaded scenes, the DontDestroyOnLoad one last.</summary>
		public static Scene[] scenes { get { return Scene.loaded.Where(s => s != Scene.dontDestroy).Concat(new[] { Scene.dontDestroy }).ToArray(); } }

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			RunSceneOps();
			time += FrameTime;
			Input.BeginFrame();
			// Each frame only Start, Update, LateUpdate and coroutines run; scripts get no
			// FixedUpdate, OnEnable, OnDisable or other messages that Unity's loop sends.
			foreach (var b in Behaviours()) if (!b.started) { b.started = true; Call(b, "Start"); }
			foreach (var b in Behaviours()) if (b.started) Call(b, "Update");
			ResumeCoroutines(false);
			foreach (var b in Behaviours()) if (b.started) Call(b, "LateUpdate");
			ResumeCoroutines(true);
			DestroyPending();
			Input.EndFrame();
		}

		/// <summary>Runs frames for the given simulated seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !quitRequested; i++) Step();
		}

		/// <summary>Forgets every object, scene, coroutine and setting: a new process for the next test.</summary>
		public static void Reset()
		{
			foreach (var scene in Scene.loaded.ToArray())
				foreach (var root in scene.data.roots.ToArray()) DestroyNow(root);
			foreach (var go in Scene.active.data.roots.ToArray()) DestroyNow(go);
			lock (Debug.errors) Debug.errors.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			pendingSceneOps.Clear();
			Scene.ResetAll();
			time = 0;
			quitRequested = false;
			Application.ResetState();
			Input.ResetState();
			Networking.UnityWebRequest.ResetState();
			PlayerPrefs.Reload();
			SceneManager.ResetEvents();
			AssetBundle.ResetState();
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var scene in Scene.loaded.ToArray())
				foreach (var root in scene.data.roots.ToArray())
					list.AddRange(root.GetComponentsInChildren<MonoBehaviour>());
			return list.Where(b => b.enabled && b.awoken).ToList();
		}

		static void Call(MonoBehaviour b, string message)
		{
			if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) return;
			var m = FindMessage(b.GetType(), message);
			if (m != null) Invoke(m, b);
		}

		static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
		static MethodInfo FindMessage(Type type, string message)
		{
			var key = type.AssemblyQualifiedName + ":" + message;
			if (messageCache.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return messageCache[key] = m;
		}

		static void Invoke(MethodInfo m, object target)
		{
			try { m.Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void Awake(Component c)
		{
			if (building) return;
			if (c is MonoBehaviour b && !b.awoken)
			{
				b.awoken = true;
				var m = FindMessage(b.GetType(), "Awake");
				if (m != null) Invoke(m, b);
			}
		}

		internal static void AwakeTree(GameObject go)
		{
			if (building) return;
			foreach (var c in go.GetComponentsInChildren<Component>()) Awake(c);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if ((co.waitingFor is WaitForEndOfFrame) != endOfFrame) continue;
				if (!Ready(co)) continue;
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static bool Ready(Coroutine co)
		{
			switch (co.waitingFor)
			{
				case WaitForSeconds _: return time >= co.resumeAt - 1e-4f;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction custom: return !custom.keepWaiting;
				default: return true;
			}
		}

		/// <summary>Runs the coroutine until its next wait.</summary>
		static void Advance(Coroutine co)
		{
			co.waitingFor = null;
			while (co.stack.Count > 0)
			{
				bool more;
				try { more = co.stack.Peek().MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				var y = co.stack.Peek().Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
				co.waitingFor = y;
				if (y is WaitForSeconds w) co.resumeAt = time + w.seconds;
				if (y is CustomYieldInstruction c && !c.keepWaiting) co.waitingFor = null;
				return;
			}
			co.done = true;
		}

		internal static void Destroy(Object obj, float delay)
		{
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is Transform t && !t.gameObject.destroyed) { DestroyNow(t.gameObject); return; }
			if (obj is Component c && !(obj is Transform)) c.gameObject.components.Remove(c);
			// Only OnDestroy is sent; Unity first sends OnDisable to an enabled script on an
			// active object.
			if (obj is MonoBehaviour b && b.awoken)
			{
				var m = FindMessage(b.GetType(), "OnDestroy");
				if (m != null) Invoke(m, b);
			}
			obj.destroyed = true;
			obj.OnDestroyed();
		}

		static void DestroyPending()
		{
			var due = pendingDestroy.Where(p => p.Value <= time + 1e-4f).ToList();
			foreach (var p in due) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
		}

		static void RunSceneOps()
		{
			while (pendingSceneOps.Count > 0)
			{
				var op = pendingSceneOps[0];
				pendingSceneOps.RemoveAt(0);
				op();
			}
		}
	}
}

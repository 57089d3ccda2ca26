// Stand-in of the Unity engine: scenes, built from the plain layouts in Assets/Scenes/<name>.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	internal class SceneData
	{
		public string name;
		public bool isLoaded;
		public readonly List<GameObject> roots = new List<GameObject>();
	}

	public struct Scene
	{
		internal SceneData data;
		internal Scene(SceneData data) { this.data = data; }

		internal static readonly List<Scene> loaded = new List<Scene>();
		internal static Scene dontDestroy;
		internal static Scene active;

		internal static void ResetAll()
		{
			loaded.Clear();
			dontDestroy = new Scene(new SceneData { name = "DontDestroyOnLoad", isLoaded = true });
			// This placeholder active scene is not in the loaded list, so sceneCount is 0 until a
			// scene is loaded, whereas in Unity at least one scene is always loaded.
			active = new Scene(new SceneData { name = "", isLoaded = true });
			loaded.Add(dontDestroy);
		}
		static Scene() { ResetAll(); }

		public string name { get { return data == null ? null : data.name; } }
		public bool IsValid() { return data != null && data.isLoaded; }
		public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : data.roots.ToArray(); }
		public override int GetHashCode() { return data == null ? 0 : data.GetHashCode(); }
		public override bool Equals(object o) { return o is Scene s && s.data == data; }
		public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
		public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;

		internal static void ResetEvents() { sceneLoaded = null; sceneUnloaded = null; }

		static IEnumerable<Scene> UserScenes { get { return Scene.loaded.Where(s => s != Scene.dontDestroy); } }

		/// <summary>The number of loaded scenes (the DontDestroyOnLoad scene is not counted, as in Unity).</summary>
		public static int sceneCount { get { return UserScenes.Count(); } }
		public static Scene GetActiveScene() { return Scene.active; }
		public static Scene GetSceneAt(int index) { return UserScenes.ElementAt(index); }
		public static Scene GetSceneByName(string name) { return UserScenes.FirstOrDefault(s => s.name == name); }

		/// <summary>Loads the scene at the start of the next frame, as Unity does.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Player.pendingSceneOps.Add(() => DoLoad(sceneName, mode));
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation { isDone = false };
			Player.pendingSceneOps.Add(() => { var s = GetSceneByName(sceneName); if (s.IsValid()) DoUnload(s); op.isDone = true; });
			return op;
		}

		static void DoUnload(Scene scene)
		{
			foreach (var root in scene.data.roots.ToArray()) Player.DestroyNow(root);
			scene.data.isLoaded = false;
			Scene.loaded.Remove(scene);
			if (Scene.active == scene) Scene.active = UserScenes.LastOrDefault();
			// Unloading the last user scene is allowed here and leaves an empty, unnamed active
			// scene; Unity refuses to unload the last loaded scene.
			if (Scene.active.data == null) Scene.active = new Scene(new SceneData { name = "", isLoaded = true });
			sceneUnloaded?.Invoke(scene);
		}

		static void DoLoad(string sceneName, LoadSceneMode mode)
		{
			var path = Path.Combine(Application.dataPath, "Scenes", sceneName + ".txt");
			if (!File.Exists(path)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: " + path + " is missing"); return; }
			if (mode == LoadSceneMode.Single)
			{
				foreach (var s in UserScenes.ToList()) DoUnload(s);
				foreach (var go in Scene.active.data.roots.ToArray()) Player.DestroyNow(go);
			}
			var scene = new Scene(new SceneData { name = sceneName, isLoaded = true });
			Scene.loaded.Add(scene);
			if (mode == LoadSceneMode.Single) Scene.active = scene;
			var roots = Layout.Build(File.ReadAllLines(path), scene);
			foreach (var root in roots) if (root.activeInHierarchy) Player.AwakeTree(root);
			sceneLoaded?.Invoke(scene, mode);
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.SceneManagement;

	/// <summary>
	/// Reads the plain layout format: one object a line, two spaces of indent per level,
	/// "Name: Component, Component", " (inactive)" after the name of an object that starts inactive.
	/// </summary>
	public static class Layout
	{
		public static List<GameObject> Build(IEnumerable<string> lines, Scene scene)
		{
			var roots = new List<GameObject>();
			var stack = new List<GameObject>();
			Player.creatingScene = scene;
			Player.building = true;
			try
			{
				foreach (var raw in lines)
				{
					if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
					int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
					var line = raw.Trim();
					int colon = line.IndexOf(':');
					var head = colon < 0 ? line : line.Substring(0, colon);
					var specs = colon < 0 ? new string[0] : line.Substring(colon + 1).Split(',').Select(t => t.Trim()).Where(t => t.Length > 0).ToArray();
					var types = specs.Select(t => ResolveType(t.Split('(')[0].Trim())).ToArray();
					bool inactive = head.EndsWith(" (inactive)");
					if (inactive) head = head.Substring(0, head.Length - " (inactive)".Length);
					var go = new GameObject(head.Trim(), types);
					go.selfActive = !inactive;
					for (int i = 0; i < specs.Length; i++) if (specs[i].Contains("(")) SetValues(go.GetComponent(types[i]), specs[i]);
					if (depth == 0) roots.Add(go);
					else go.transform.SetParent(stack[depth - 1].transform, false);
					if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
					stack.Add(go);
				}
			}
			finally { Player.creatingScene = null; Player.building = false; }
			return roots;
		}

		/// <summary>Numbers a scene stores on a component: "Slider(maxValue=40)", "RectTransform(sizeDelta=600 160)".</summary>
		static void SetValues(Component c, string spec)
		{
			foreach (var pair in spec.Substring(spec.IndexOf('(') + 1).TrimEnd(')').Split(';'))
			{
				var kv = pair.Split('=');
				var p = c.GetType().GetProperty(kv[0].Trim());
				var v = kv[1].Trim().Split(' ').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
				p.SetValue(c, p.PropertyType == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : Convert.ChangeType(v[0], p.PropertyType));
			}
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		/// <summary>Unity's short names first, then the game's classes (global namespace first).</summary>
		public static Type ResolveType(string name)
		{
			if (typeCache.TryGetValue(name, out var cached)) return cached;
			var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
				.Where(t => typeof(Component).IsAssignableFrom(t)).ToList();
			var type = all.FirstOrDefault(t => t.FullName == name)
				?? all.FirstOrDefault(t => t.Name == name && t.Assembly == typeof(Component).Assembly)
				?? all.FirstOrDefault(t => t.Name == name && t.Namespace == null)
				?? all.FirstOrDefault(t => t.Name == name);
			if (type == null) throw new UnityException("unknown component in layout: " + name);
			return typeCache[name] = type;
		}
	}
}

// Stand-in of the Unity engine: objects, game objects, components and behaviours.
// Only what the game's scripts call; the engine's work (lifetime, hierarchy, messages) is done for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		internal readonly int id = nextId++;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }


		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys at the end of the frame (or after t seconds of play time).</summary>
		public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Player.Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// A child object is handled by moving the root of its hierarchy to the
			// DontDestroyOnLoad scene; Unity only accepts root objects and logs a warning for any
			// other.
			if (go != null) go.transform.root.gameObject.MoveToScene(Scene.dontDestroy);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static Object Instantiate(Object original) { return Instantiate(original, null); }

		public static Object Instantiate(Object original, Transform parent)
		{
			if (original is GameObject go) return go.Clone(parent);
			if (original is Component c) { var clone = c.gameObject.Clone(parent); return clone.GetComponents<Component>()[Array.IndexOf(c.gameObject.GetComponents<Component>(), c)]; }
			// Any other object is copied field by field, so reference fields such as lists stay
			// shared with the original; Unity's Instantiate copies the object's serialized data
			// instead.
			var copy = (Object)original.MemberwiseCloneObject();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		internal object MemberwiseCloneObject() { return MemberwiseClone(); }

		internal virtual void OnDestroyed() { }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal Scene ownerScene;
		Transform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] types)
		{
			base.name = name;
			tr = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			tr.Attach(this);
			components.Add(tr);
			ownerScene = Player.creatingScene ?? SceneManager.GetActiveScene();
			ownerScene.data?.roots.Add(this);
			foreach (var t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public Scene scene { get { return transform.root.gameObject.ownerScene; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			// Only Awake runs here, and only for scripts not yet awoken; no OnEnable or OnDisable
			// is sent, unlike Unity, which sends them whenever an object becomes active or
			// inactive.
			if (activeInHierarchy) Player.AwakeTree(this);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (type == typeof(RectTransform) && !(tr is RectTransform)) { var rt = new RectTransform(); rt.TakeOver(tr); components[components.IndexOf(tr)] = rt; tr = rt; }
				return tr;
			}
			foreach (var req in type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>())
				foreach (var rt in req.types) if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			if (activeInHierarchy) Player.Awake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool found = false;
			foreach (var c in components.ToArray())
			{
				if (!(c is MonoBehaviour)) continue;
				var m = c.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (m == null) continue;
				found = true;
				// Messages go to every MonoBehaviour of the object whether the object is active or
				// not; Unity sends no messages to inactive objects.
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>Active objects of every loaded scene; a path "a/b" is looked up under a root "a".</summary>
		public static GameObject Find(string name)
		{
			foreach (var scene in Scene.loaded)
				foreach (var root in scene.data.roots.ToArray())
				{
					if (!root.activeInHierarchy) continue;
					if (name.Contains("/")) { var t = root.name == name.Split('/')[0] ? root.transform.Find(name.Substring(name.IndexOf('/') + 1)) : null; if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; continue; }
					var hit = root.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == name);
					if (hit != null) return hit.gameObject;
				}
			return null;
		}

		internal void MoveToScene(Scene target)
		{
			ownerScene.data?.roots.Remove(this);
			ownerScene = target;
			if (transform.parent == null) target.data.roots.Add(this);
		}

		internal GameObject Clone(Transform parent)
		{
			var map = new Dictionary<object, object>();
			var clone = CloneTree(this, map);
			clone.name = name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component src) ((Component)pair.Value).CopyFields(src, map);
			if (parent != null) clone.transform.SetParent(parent, false);
			if (clone.activeInHierarchy) Player.AwakeTree(clone);
			return clone;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			Player.creatingScene = SceneManager.GetActiveScene();
			GameObject go;
			try { go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]); }
			finally { Player.creatingScene = null; }
			go.selfActive = src.selfActive;
			go.transform.CopyTransform(src.transform);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(go);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.children)
				CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		internal override void OnDestroyed()
		{
			foreach (var child in transform.children.ToArray()) Player.DestroyNow(child.gameObject);
			foreach (var c in components.ToArray()) Player.DestroyNow(c);
			transform.SetParent(null);
			ownerScene.data?.roots.Remove(this);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public readonly Type[] types;
		public RequireComponent(Type a, Type b = null, Type c = null) { types = new[] { a, b, c }; }
	}

	public class Component : Object
	{
		GameObject owner;
		internal void Attach(GameObject go) { owner = go; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }

		/// <summary>Copies the fields that Unity serializes (here: every field of the component's own classes) into a clone.</summary>
		internal virtual void CopyFields(Component src, Dictionary<object, object> map)
		{
			// Every instance field is copied, private and [NonSerialized] ones too, where Unity
			// copies only serialized fields. Each UnityEvent is replaced by a fresh, empty one,
			// where Unity keeps the listeners set in the editor. Arrays stay shared with the
			// original rather than copied. As in Unity, references to objects inside the cloned
			// tree point to their clones.
			for (var t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var v = f.GetValue(src);
					if (v is Events.UnityEventBase) v = Activator.CreateInstance(v.GetType());
					else if (v is IList list && v.GetType().IsGenericType) { var copy = (IList)Activator.CreateInstance(v.GetType()); foreach (var e in list) copy.Add(e); v = copy; }
					else if (v != null && map.TryGetValue(v, out var mapped)) v = mapped;
					f.SetValue(this, v);
				}
			if (src is Behaviour b) ((Behaviour)this).enabled = b.enabled;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled sends no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>
		/// The coroutine starts even when the object is inactive and is then dropped at its next
		/// resume; Unity refuses to start it and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }
	}

	public class ScriptableObject : Object { }

	[AttributeUsage(AttributeTargets.Class)]
	public class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
		public string fileName { get; set; }
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
}

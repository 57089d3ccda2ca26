// Stand-in of the Unity engine: the transform hierarchy (Transform, RectTransform).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }
		public Vector3 position
		{
			// Only adds the parents' positions and ignores their rotation and scale, which Unity
			// applies when it turns local positions into world positions.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }
		public Transform root { get { var t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTransform) return;
			var world = position;
			var wasActive = gameObject.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			else gameObject.ownerScene.data?.roots.Remove(gameObject);
			parentTransform = p;
			if (p != null) { p.children.Add(this); gameObject.ownerScene = p.gameObject.scene; }
			else if (!gameObject.destroyed) { var s = gameObject.ownerScene.data != null ? gameObject.ownerScene : SceneManager.GetActiveScene(); gameObject.ownerScene = s; s.data?.roots.Add(gameObject); }
			if (worldPositionStays) position = world;
			if (!wasActive && gameObject.activeInHierarchy) Player.AwakeTree(gameObject);
		}

		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null) return;
			var list = parentTransform.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		/// <summary>A direct child by name, or a path "a/b"; inactive children are found too.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		/// <summary>
		/// Adds axis times angle to the Euler angles here; Unity composes a rotation about the axis
		/// instead, so results differ once rotations on several axes combine.
		/// </summary>
		public void Rotate(Vector3 axis, float angle) { localEulerAngles += axis * angle; }

		internal void TakeOver(Transform old)
		{
			Attach(old.gameObject);
			CopyTransform(old);
			parentTransform = old.parentTransform;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (var c in children) c.parentTransform = this;
		}

		internal virtual void CopyTransform(Transform src)
		{
			localPosition = src.localPosition;
			localScale = src.localScale;
			localEulerAngles = src.localEulerAngles;
		}

		internal override void CopyFields(Component src, Dictionary<object, object> map) { }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

		/// <summary>The size: sizeDelta plus the share of the parent's size that the anchors span.</summary>
		public Rect rect
		{
			get
			{
				var p = parent as RectTransform;
				var ps = p == null ? new Vector2(Screen.width, Screen.height) : new Vector2(p.rect.width, p.rect.height);
				float w = sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x, h = sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y;
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		internal override void CopyTransform(Transform src)
		{
			base.CopyTransform(src);
			if (src is RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta; }
		}
	}
}

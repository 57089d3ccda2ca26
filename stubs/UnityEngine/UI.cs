// Stand-in of the Unity engine: UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI.
// Nothing is drawn: the components keep what the scripts set, and clicks run their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> listeners = new List<Delegate>();
		public void RemoveAllListeners() { listeners.Clear(); }
		protected void InvokeAll(params object[] args) { foreach (var l in listeners.ToArray()) l.DynamicInvoke(args); }
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { InvokeAll(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { InvokeAll(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Never called in this stub; Unity calls it when the RectTransform's size changes.
		/// </summary>
		protected virtual void OnRectTransformDimensionsChange() { }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
	}

	public class BaseInputModule : UIBehaviour { }
	public class StandaloneInputModule : BaseInputModule { }

	public class BaseEventData
	{
		/// <summary>
		/// The event system argument is ignored here; Unity's event data keeps it.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public enum EventTriggerType { PointerDown, PointerUp, PointerClick }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		/// <summary>Runs the entries of a tap: pointer down, up, then click.</summary>
		public void Tap()
		{
			var data = new PointerEventData(EventSystem.current);
			foreach (var id in new[] { EventTriggerType.PointerDown, EventTriggerType.PointerUp, EventTriggerType.PointerClick })
				foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data);
		}
	}
}

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
	}

	public class CanvasRenderer : Component { }

	public struct UILineInfo
	{
		public int startCharIdx;
		public int height;
	}

	public struct TextGenerationSettings
	{
		public Font font;
		public int fontSize;
		public Vector2 generationExtents;
	}

	/// <summary>Lays text out in a fixed-width font: one character is fontSize wide, lines break at '\n' and at the width.</summary>
	public class TextGenerator
	{
		readonly List<UILineInfo> lineList = new List<UILineInfo>();
		public IList<UILineInfo> lines { get { return lineList; } }

		public bool Populate(string str, TextGenerationSettings settings)
		{
			lineList.Clear();
			str = str ?? "";
			int size = Math.Max(1, settings.fontSize);
			int perLine = settings.generationExtents.x <= 0 ? int.MaxValue : Math.Max(1, (int)(settings.generationExtents.x / size));
			lineList.Add(new UILineInfo { startCharIdx = 0, height = size });
			int col = 0;
			for (int i = 0; i < str.Length; i++)
			{
				if (str[i] == '\n') { lineList.Add(new UILineInfo { startCharIdx = i + 1, height = size }); col = 0; continue; }
				if (col == perLine) { lineList.Add(new UILineInfo { startCharIdx = i, height = size }); col = 0; }
				col++;
			}
			return true;
		}

		public float GetPreferredHeight(string str, TextGenerationSettings settings)
		{
			Populate(str, settings);
			return lineList.Count * Math.Max(1, settings.fontSize);
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual Material material { get; set; }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public bool fillCenter { get; set; } = true;
		public float fillAmount { get; set; } = 1f;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }

		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings { font = font, fontSize = fontSize, generationExtents = extents };
		}

	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public SpriteState spriteState { get; set; }
		public Graphic targetGraphic { get; set; }
		/// <summary>
		/// Falls back to the object's own Image here; Unity returns only targetGraphic as an Image.
		/// </summary>
		public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }
		/// <summary>
		/// Only interactable and enabled count here; Unity also checks the CanvasGroups above that
		/// can block interaction.
		/// </summary>
		public bool IsInteractable() { return interactable && enabled; }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public ToggleGroup group { get; set; }
		bool on = true;
		/// <summary>Setting a new value raises onValueChanged, as in Unity.</summary>
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (value && group != null) foreach (var t in group.toggles.ToArray()) if (t != this && t.isOn) t.isOn = false;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		internal List<Toggle> toggles { get { return transform.root.GetComponentsInChildren<Toggle>(true).Where(t => t.group == this).ToList(); } }
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float maxValue { get; set; } = 1f;
		float v;
		public float value
		{
			get { return v; }
			set
			{
				// The minimum is fixed at 0 here, where Unity clamps to its minValue, and no
				// whole-number rounding is applied.
				var nv = Mathf.Clamp(value, 0f, maxValue);
				if (nv == v) return;
				v = nv;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		public class ScrollEvent : UnityEvent<float> { }
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		float v;
		public float value { get { return v; } set { var nv = Mathf.Clamp01(value); if (nv == v) return; v = nv; onValueChanged.Invoke(v); } }
		public float size { get; set; } = 1f;
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		string t = "";
		public string text { get { return t; } set { var nv = value ?? ""; if (nv == t) return; t = nv; onValueChanged.Invoke(t); } }
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content { get; set; }
		/// <summary>
		/// Only stored here; in Unity setting it scrolls the content.
		/// </summary>
		public float verticalNormalizedPosition { get; set; } = 1f;
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
	}

	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public ScaleMode uiScaleMode { get; set; }
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}

	public class GraphicRaycaster : UIBehaviour { }

	/// <summary>
	/// Layout groups here arrange nothing; in Unity they position and size their children.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		public TextAnchor childAlignment { get; set; }
	}
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup
	{
	}

	/// <summary>
	/// Only keeps its fit modes here; Unity resizes the object to its content.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit { get; set; }
		public FitMode verticalFit { get; set; }
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Does nothing here; Unity recomputes the layout under the root at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}

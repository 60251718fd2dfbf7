// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the values and
// events the game's scripts use. Nothing is drawn; the host program clicks and slides them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	/// <summary>
	/// Events call a copy of their listener list, so listeners added or cleared during a call take
	/// effect only on the next one; Toggle, Slider and ScrollRect raise onValueChanged only when
	/// the value really changes.
	/// </summary>
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (var l in listeners.ToList()) l(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (var l in listeners.ToList()) l(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	using UnityEngine.Events;

	public class BaseEventData { }

	public enum EventTriggerType { PointerClick = 4 }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers = new List<Entry>();
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic { public Sprite sprite; }
	public class Text : Graphic { public string text = ""; }

	public class Selectable : Behaviour { public bool interactable = true; }

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ToggleGroup : Behaviour { }

	/// <summary>Setting isOn to a new value calls onValueChanged. A group keeps one on: turning one on turns
	/// the others off first, and the last one on stays on.</summary>
	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		bool on;

		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (group != null && gameObject.activeInHierarchy)
				{
					var others = EngineHost.Live().SelectMany(g => g.components.OfType<Toggle>()).Where(t => t.group == group && t != this && t.on).ToList();
					if (value) foreach (var other in others) other.isOn = false;
					else if (others.Count == 0) on = true;
				}
				onValueChanged.Invoke(on);
			}
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		float current;

		public float value
		{
			get { return current; }
			set
			{
				// The range is fixed at 0 to 1 here, whereas Unity clamps to minValue and
				// maxValue.
				float v = Mathf.Clamp(value, 0, 1);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : Behaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		float vertical = 1;

		/// <summary>Below 0 means the content was dragged past its bottom edge.</summary>
		public float verticalNormalizedPosition
		{
			get { return vertical; }
			set
			{
				if (value == vertical) return;
				vertical = value;
				onValueChanged.Invoke(new Vector2(0, value));
			}
		}
	}

	public class ContentSizeFitter : Behaviour
	{
		public void SetLayoutVertical() { }
	}
}

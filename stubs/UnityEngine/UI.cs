// Stand-in of Unity UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the components
// hold what the scripts set; buttons, toggles and sliders call their listeners when the console presses them.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (UnityAction call in calls.ToArray()) Player.Invoke(() => call()); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) Player.Invoke(() => call(arg0)); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
		public Text() { color = new Color(0.196f, 0.196f, 0.196f, 1f); }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class RawImage : Graphic { }

	public class Selectable : UIBehaviour { }

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ToggleGroup : UIBehaviour
	{
		internal List<Toggle> toggles = new List<Toggle>();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : Events.UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		ToggleGroup inGroup;
		bool on;

		public ToggleGroup group { get { return inGroup; } set { inGroup = value; value.toggles.Add(this); } }

		// グループの中で一つだけがオンになる
		public bool isOn
		{
			get { return on; }
			// Setting isOn calls no onValueChanged listener, neither on this toggle nor on group
			// members switched off, while Unity invokes them whenever the value changes.
			set
			{
				on = value;
				if (!value || inGroup == null) return;
				foreach (Toggle other in inGroup.toggles)
				{
					if (other != this) other.on = false;
				}
			}
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : Events.UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float value;
	}

	public class ScrollRect : UIBehaviour { }
}

// Stand-in for UnityEngine.UI, written for this project: the UI state types keep what is set on
// them (nothing is drawn); a Button calls its onClick listeners when clicked, a Slider calls
// its listeners when its value changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

	/// <summary>The UI components' base: its message methods are overridable hooks.</summary>
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
	}

	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : MaskableGraphic { }

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
		public Font font { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;
		public bool alignByGeometry { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		float current;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public float value
		{
			get { return current; }
			set
			{
				if (value == current) return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public float verticalNormalizedPosition { get; set; } = 1f;
	}

	public class LayoutGroup : MonoBehaviour { }

	public class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 spacing { get; set; }
	}
}

// Stand-in for UnityEngine.EventSystems, written for this project: the selected object, pointer
// event data and ExecuteEvents, which calls a handler interface on the components of an object
// (the host or a test sends clicks and drops this way).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

	public class EventSystem : MonoBehaviour
	{
		static EventSystem currentValue;

		public static EventSystem current
		{
			get { return currentValue != null ? currentValue : (currentValue = FindObjectOfType<EventSystem>()); }
			set { currentValue = value; }
		}

		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId { get; set; } = -1;
		public GameObject pointerDrag { get; set; }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
		public static EventFunction<IDropHandler> dropHandler { get; } = (h, d) => h.OnDrop((PointerEventData)d);

		/// <summary>Calls the handler on every active, enabled component of target that implements it.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy) return false;
			bool handled = false;
			foreach (var c in target.GetComponents<Component>())
			{
				if (!(c is T handler) || (c is Behaviour b && !b.enabled)) continue;
				try
				{
					functor(handler, eventData);
				}
				catch (System.Exception ex)
				{
					Debug.LogException(ex);
				}
				handled = true;
			}
			return handled;
		}
	}
}

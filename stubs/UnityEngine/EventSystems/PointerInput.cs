// Stand-in helper (no engine counterpart): how the host delivers pointer events, in place of the input module that
// would turn mouse presses into calls on the pointer handlers (Button, EventTrigger, ...).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class PointerInput
	{
		/// <summary>
		/// Clicks the object as the left mouse button would at the mouse position: OnPointerDown, OnPointerUp,
		/// then OnPointerClick, each sent to the first object, from go up through its parents, that handles it.
		/// False (and nothing sent) when the object is inactive or a CanvasGroup above it blocks raycasts.
		/// </summary>
		public static bool Click(GameObject go)
		{
			if (go == null || !go.activeInHierarchy || !BlocksRaycasts(go.transform))
				return false;
			PointerEventData eventData = EventData();
			Execute<IPointerDownHandler>(go, h => h.OnPointerDown(eventData));
			Execute<IPointerUpHandler>(go, h => h.OnPointerUp(eventData));
			Execute<IPointerClickHandler>(go, h => h.OnPointerClick(eventData));
			return true;
		}

		/// <summary>
		/// Sends the event to the enabled handlers of type T on the first object, from go up through its
		/// parents, that has any; returns that object (null if none).
		/// </summary>
		public static GameObject Execute<T>(GameObject go, Action<T> call) where T : IEventSystemHandler
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (Send(t.gameObject, call))
					return t.gameObject;
			return null;
		}

		/// <summary>Sends the event to the object's own enabled handlers of type T; false if it has none.</summary>
		public static bool Send<T>(GameObject go, Action<T> call) where T : IEventSystemHandler
		{
			var handlers = new List<T>();
			foreach (Component c in go.GetComponents<Component>())
				if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
					handlers.Add(handler);
			foreach (T handler in handlers)
				call(handler);
			return handlers.Count > 0;
		}

		// The object the mouse was pressed on, until it is released.
		static GameObject _pressed;

		/// <summary>
		/// Holds the mouse down on the object: OnPointerDown goes to the first object, from go up through its
		/// parents, that handles it; go is then dragged until Release.
		/// </summary>
		public static void Press(GameObject go)
		{
			_pressed = go;
			Execute<IPointerDownHandler>(go, h => h.OnPointerDown(EventData()));
		}

		/// <summary>Lets go of what Press took: OnDrag to the mouse position, then OnPointerUp.</summary>
		public static void Release()
		{
			if (_pressed == null)
				return;
			Execute<IDragHandler>(_pressed, h => h.OnDrag(EventData()));
			Execute<IPointerUpHandler>(_pressed, h => h.OnPointerUp(EventData()));
			_pressed = null;
		}

		static PointerEventData EventData()
		{
			return new PointerEventData(EventSystem.current)
			{
				position = Input.mousePosition,
				pressPosition = Input.mousePosition,
				button = PointerEventData.InputButton.Left
			};
		}

		// False when a CanvasGroup on the object or above it does not block raycasts.
		internal static bool BlocksRaycasts(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.blocksRaycasts)
					return false;
			}
			return true;
		}
	}
}

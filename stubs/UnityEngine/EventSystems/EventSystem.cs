// Stand-in for UnityEngine.EventSystems.EventSystem: the current event system; finds the UI graphics under a
// screen point (those that take raycasts, inside their RectTransform, not refused by a raycast filter or a
// CanvasGroup), topmost first; sends pointer-enter and pointer-exit as the mouse moves over them.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		/// <summary>The event system enabled last.</summary>
		public static EventSystem current { get; set; }

		protected override void OnEnable()
		{
			base.OnEnable();
			current = this;
		}

		protected override void OnDisable()
		{
			if (current == this)
				current = null;
			base.OnDisable();
		}

		// The topmost UI object under the mouse and its parents, as of the last frame.
		List<GameObject> _hovered = new List<GameObject>();

		/// <summary>
		/// Each frame, as the engine's input module does: pointer-exit goes to the objects the mouse has left and
		/// pointer-enter to those it has come over (the topmost UI object under it and its parents).
		/// </summary>
		void Update()
		{
			var eventData = new PointerEventData(this) { position = Input.mousePosition };
			var results = new List<RaycastResult>();
			RaycastAll(eventData, results);
			var hovered = new List<GameObject>();
			for (Transform t = results.Count > 0 ? results[0].gameObject.transform : null; t != null; t = t.parent)
				hovered.Add(t.gameObject);
			foreach (GameObject go in _hovered)
				if (go != null && !hovered.Contains(go))
					PointerInput.Send<IPointerExitHandler>(go, h => h.OnPointerExit(eventData));
			foreach (GameObject go in hovered)
				if (!_hovered.Contains(go))
					PointerInput.Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(eventData));
			_hovered = hovered;
		}

		/// <summary>
		/// Fills raycastResults with the graphics under eventData.position, topmost first: higher canvas
		/// sortingOrder, then later in the hierarchy (drawn over the earlier).
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			var hits = new List<Graphic>();
			foreach (Graphic g in FindObjectsOfType<Graphic>())
			{
				if (!g.isActiveAndEnabled || !g.raycastTarget || !PointerInput.BlocksRaycasts(g.transform))
					continue;
				Canvas canvas = g.canvas;
				if (canvas == null || !canvas.isActiveAndEnabled)
					continue;
				Camera eventCamera = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
				if (RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, eventCamera)
					&& RaycastFiltersPass(g.transform, eventData.position, eventCamera))
					hits.Add(g);
			}
			hits.Sort((a, b) =>
			{
				int bySorting = b.canvas.sortingOrder.CompareTo(a.canvas.sortingOrder);
				return bySorting != 0 ? bySorting : CompareDrawOrder(b.transform, a.transform);
			});
			foreach (Graphic g in hits)
				raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
		}

		static bool RaycastFiltersPass(Transform t, Vector2 screenPosition, Camera eventCamera)
		{
			for (; t != null; t = t.parent)
				foreach (Component c in t.GetComponents<Component>())
					if (c is ICanvasRaycastFilter filter && (!(c is Behaviour b) || b.enabled) && !filter.IsRaycastLocationValid(screenPosition, eventCamera))
						return false;
			return true;
		}

		// Hierarchy order: a parent before its children, siblings in order.
		static int CompareDrawOrder(Transform a, Transform b)
		{
			List<int> pathA = SiblingPath(a), pathB = SiblingPath(b);
			for (int i = 0; i < pathA.Count && i < pathB.Count; i++)
				if (pathA[i] != pathB[i])
					return pathA[i].CompareTo(pathB[i]);
			return pathA.Count.CompareTo(pathB.Count);
		}

		static List<int> SiblingPath(Transform t)
		{
			var path = new List<int>();
			for (; t.parent != null; t = t.parent)
				path.Insert(0, t.GetSiblingIndex());
			return path;
		}
	}
}

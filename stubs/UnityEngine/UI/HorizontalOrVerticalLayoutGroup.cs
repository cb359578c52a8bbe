// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup: places the active children one after another along
// its axis, spacing apart, from the top-left of its rectangle; each child keeps its own size.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour, ILayoutGroup
	{
		public float spacing;

		/// <summary>0: children left to right; 1: top to bottom.</summary>
		protected abstract int axis { get; }

		// What the last layout was made from; the children are placed again only when it changes (as the
		// engine lays out again only what was marked dirty), so moving a child by hand holds until then.
		string _laidOut;
		bool _dirty;

		public void SetLayoutHorizontal()
		{
			string from = LayoutInputs();
			_dirty = from != _laidOut;
			_laidOut = from;
			if (_dirty)
				Place(0);
		}

		public void SetLayoutVertical()
		{
			if (_dirty)
				Place(1);
		}

		string LayoutInputs()
		{
			var rectTransform = transform as RectTransform;
			if (rectTransform == null)
				return null;
			var inputs = new System.Text.StringBuilder(spacing + " " + rectTransform.rect.size);
			foreach (RectTransform child in Children(rectTransform))
				inputs.Append(" " + child.GetInstanceID() + ":" + child.rect.size);
			return inputs.ToString();
		}

		// Sets the children's position along one axis of the layout (x: 0, y: 1).
		void Place(int placedAxis)
		{
			var rectTransform = transform as RectTransform;
			if (rectTransform == null)
				return;
			float cursor = 0f;
			foreach (RectTransform child in Children(rectTransform))
			{
				Vector2 size = child.rect.size;
				child.anchorMin = child.anchorMax = new Vector2(0f, 1f);
				Vector2 position = child.anchoredPosition;
				float offset = placedAxis == axis ? cursor : 0f;
				if (placedAxis == 0)
					position.x = offset + child.pivot.x * size.x;
				else
					position.y = -(offset + (1f - child.pivot.y) * size.y);
				child.anchoredPosition = position;
				cursor += size[axis] + spacing;
			}
		}

		static List<RectTransform> Children(RectTransform parent)
		{
			var list = new List<RectTransform>();
			foreach (Transform child in parent)
				if (child is RectTransform rt && child.gameObject.activeInHierarchy)
					list.Add(rt);
			return list;
		}
	}
}

// Stand-in for UnityEngine.UI.ScrollRect: content moved within a viewport; the normalized positions are real
// (0..1 over the part of the content that doesn't fit); a drag moves the content by the pointer's movement.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform content;
		public RectTransform viewport;
		public Vector2 velocity;

		RectTransform viewRect
		{
			get { return viewport != null ? viewport : (RectTransform)transform; }
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set
			{
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return GetNormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return GetNormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		// The content's extent in the viewport's space.
		Rect ContentBounds()
		{
			Rect r = content.rect;
			Vector2 a = viewRect.InverseTransformPoint(content.TransformPoint(r.min));
			Vector2 b = viewRect.InverseTransformPoint(content.TransformPoint(r.max));
			return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
		}

		float GetNormalizedPosition(int axis)
		{
			if (content == null)
				return 0f;
			Rect view = viewRect.rect;
			Rect bounds = ContentBounds();
			float hidden = bounds.size[axis] - view.size[axis];
			float offset = view.min[axis] - bounds.min[axis];
			if (hidden <= 0f)
				return offset > 0f ? 1f : 0f;
			return offset / hidden;
		}

		/// <summary>
		/// Unity's also rebuilds the layout first and zeroes velocity on that axis; this stub only
		/// shifts localPosition.
		/// </summary>
		void SetNormalizedPosition(float value, int axis)
		{
			if (content == null)
				return;
			Rect view = viewRect.rect;
			Rect bounds = ContentBounds();
			float hidden = bounds.size[axis] - view.size[axis];
			float delta = (view.min[axis] - bounds.min[axis]) - value * hidden;
			Vector3 local = content.localPosition;
			local[axis] += delta;
			content.localPosition = local;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			velocity = Vector2.zero;
		}

		/// <summary>
		/// Unity's drag checks the button and the enabled axes and keeps content within
		/// movementType limits; this stub adds the raw delta.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content != null)
				content.localPosition += (Vector3)eventData.delta;
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}
}

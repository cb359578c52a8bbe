// Stand-in for UnityEngine.RectTransform: a Transform with a rectangle (anchors, pivot, size) in its parent's rectangle.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		internal RectTransform()
		{
		}

		/// <summary>The rectangle in local space: sizeDelta plus the anchors' share of the parent's size, placed by the pivot.</summary>
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta;
				if (parent is RectTransform p)
				{
					Vector2 parentSize = p.rect.size;
					size += new Vector2((anchorMax.x - anchorMin.x) * parentSize.x, (anchorMax.y - anchorMin.y) * parentSize.y);
				}
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		/// <summary>The pivot's position relative to the anchors' reference point in the parent's rectangle.</summary>
		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - anchorReference; }
			set
			{
				Vector2 p = value + anchorReference;
				localPosition = new Vector3(p.x, p.y, localPosition.z);
			}
		}

		Vector2 anchorReference
		{
			get
			{
				if (!(parent is RectTransform p))
					return Vector2.zero;
				Rect parentRect = p.rect;
				return new Vector2(
					parentRect.xMin + parentRect.width * Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x),
					parentRect.yMin + parentRect.height * Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
			}
		}
	}
}

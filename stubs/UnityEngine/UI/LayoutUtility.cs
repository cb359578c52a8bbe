// Stand-in for UnityEngine.UI.LayoutUtility: a RectTransform's layout sizes, taken from its enabled ILayoutElements
// (the highest layoutPriority that gives a value of 0 or more wins; none: 0).
using System;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unity's LayoutUtility also has flexible-size getters and a public GetLayoutProperty; this
	/// stub doesn't.
	/// </summary>
	public static class LayoutUtility
	{
		public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth); }
		public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight); }

		public static float GetPreferredWidth(RectTransform rect)
		{
			return Mathf.Max(GetMinWidth(rect), GetLayoutProperty(rect, e => e.preferredWidth));
		}

		public static float GetPreferredHeight(RectTransform rect)
		{
			return Mathf.Max(GetMinHeight(rect), GetLayoutProperty(rect, e => e.preferredHeight));
		}

		static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property)
		{
			if (rect == null)
				return 0f;
			float value = 0f;
			int priority = int.MinValue;
			foreach (Component c in rect.GetComponents<Component>())
			{
				if (!(c is ILayoutElement e) || (c is Behaviour b && !b.isActiveAndEnabled))
					continue;
				float v = property(e);
				if (v < 0f)
					continue;
				if (e.layoutPriority > priority)
				{
					priority = e.layoutPriority;
					value = v;
				}
				else if (e.layoutPriority == priority && v > value)
					value = v;
			}
			return value;
		}
	}
}

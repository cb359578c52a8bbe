using UnityEngine;

namespace GameViews.Globe.Impl
{
	/// <summary>
	/// A line on a UI canvas through its points, given normalized within the object's rect (as
	/// Rect.PointToNormalized gives them).
	/// </summary>
	public class LineRendererUI : MonoBehaviour
	{
		public Vector2[] points = new Vector2[2];
	}
}

// Stand-in for UnityEngine.UI.Graphic: a visible UI element; keeps its colour; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public bool raycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		/// <summary>The nearest Canvas on this object or above it.</summary>
		public Canvas canvas
		{
			get { return GetComponentInParent<Canvas>(); }
		}
	}
}

// Stand-in for UnityEngine.UI.LayoutElement: layout sizes set by hand (-1: not given).
namespace UnityEngine.UI
{
	public class LayoutElement : EventSystems.UIBehaviour, ILayoutElement
	{
		public float minWidth { get; set; } = -1f;
		public float minHeight { get; set; } = -1f;
		public float preferredWidth { get; set; } = -1f;
		public float preferredHeight { get; set; } = -1f;
		public float flexibleWidth { get; set; } = -1f;
		public float flexibleHeight { get; set; } = -1f;
		/// <summary>
		/// Fixed at 1 here, while Unity's layoutPriority is settable and only defaults to 1.
		/// </summary>
		public int layoutPriority { get { return 1; } }

		public void CalculateLayoutInputHorizontal()
		{
		}

		public void CalculateLayoutInputVertical()
		{
		}
	}
}

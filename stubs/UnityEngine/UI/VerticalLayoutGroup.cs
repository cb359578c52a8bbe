// Stand-in for UnityEngine.UI.VerticalLayoutGroup: children in a column, top to bottom.
namespace UnityEngine.UI
{
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		protected override int axis { get { return 1; } }
	}
}

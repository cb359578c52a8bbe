// Stand-in for UnityEngine.UI.HorizontalLayoutGroup: children in a row, left to right.
namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		protected override int axis { get { return 0; } }
	}
}

// Stand-in for UnityEngine.UI.ILayoutGroup: a component that places its children (called by the canvas layout pass).
namespace UnityEngine.UI
{
	public interface ILayoutGroup
	{
		void SetLayoutHorizontal();
		void SetLayoutVertical();
	}
}

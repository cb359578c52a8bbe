// Stand-in for UnityEngine.ICanvasRaycastFilter: lets a UI object refuse pointer hits at some positions.
namespace UnityEngine
{
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}

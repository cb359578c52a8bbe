// Stand-in for UnityEngine.EventSystems.RaycastResult: a UI object hit by a pointer raycast.
namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}
}

// Stand-in for UnityEngine.Events.UnityAction: the callback of a UnityEvent.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

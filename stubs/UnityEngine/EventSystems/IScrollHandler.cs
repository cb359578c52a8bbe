// Stand-in for UnityEngine.EventSystems.IScrollHandler: receives the scroll wheel.
namespace UnityEngine.EventSystems
{
	public interface IScrollHandler : IEventSystemHandler
	{
		void OnScroll(PointerEventData eventData);
	}
}

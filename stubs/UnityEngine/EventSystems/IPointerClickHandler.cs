// Stand-in for UnityEngine.EventSystems.IPointerClickHandler: receives a click (press and release on the same object).
namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}

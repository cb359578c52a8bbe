// Stand-in for UnityEngine.EventSystems.BaseEventData: what an event handler is told.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}
}

// Stand-in for UnityEngine.EventSystems.PointerEventData: the pointer's state for a pointer event.
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem)
			: base(eventSystem)
		{
		}

		/// <summary>Screen position of the pointer.</summary>
		public Vector2 position { get; set; }
		/// <summary>Movement since the last event.</summary>
		public Vector2 delta { get; set; }
		/// <summary>Screen position where the press began.</summary>
		public Vector2 pressPosition { get; set; }
		public InputButton button { get; set; }
	}
}

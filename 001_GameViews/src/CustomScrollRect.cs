using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CustomScrollRect : ScrollRect
{
	public UnityEvent onBeginDrag = new UnityEvent();
	public UnityEvent onEndDrag = new UnityEvent();

	// Called when the ScrollRect starts being dragged
	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag (eventData);
		
		// Raised after the base class has recorded the drag, so listeners see the scroll view
		// already in its dragging state.
		this.onBeginDrag.Invoke();
	}
	
	// Called when dragging of the ScrollRect stops
	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		
		// Raised after the base class ends the drag, so inertia from the release has already been
		// set up.
		this.onEndDrag.Invoke();
	}
}

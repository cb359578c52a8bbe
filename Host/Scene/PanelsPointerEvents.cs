// Host: what a prefab's EventTrigger entries do in the engine (persistent calls of a view's methods that take no
// argument): a pointer pressed on, entering or leaving the object calls the methods added to these events.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Host
{
    public class PanelsPointerEvents : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public UnityEvent onPointerDown = new UnityEvent();
        public UnityEvent onPointerEnter = new UnityEvent();
        public UnityEvent onPointerExit = new UnityEvent();

        public void OnPointerDown(PointerEventData eventData)
        {
            onPointerDown.Invoke();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            onPointerEnter.Invoke();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            onPointerExit.Invoke();
        }
    }
}

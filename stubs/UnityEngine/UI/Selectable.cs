// Stand-in for UnityEngine.UI.Selectable: a UI control that can be made non-interactable (itself or through
// a CanvasGroup above it); its pointer handlers are for subclasses (nothing is drawn, so no tint changes).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public bool interactable = true;
		public ColorBlock colors = ColorBlock.defaultColorBlock;

		/// <summary>Interactable itself and not made non-interactable by a CanvasGroup above it.</summary>
		public virtual bool IsInteractable()
		{
			if (!interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.interactable)
					return false;
			}
			return true;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
		}
	}
}

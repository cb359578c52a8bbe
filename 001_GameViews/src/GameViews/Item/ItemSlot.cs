/*
 * A layout placeholder that holds at most one ItemView. Slot and Empty keep the slot's item and
 * the item's slot pointing at each other. UpdateSize copies the item's size so the layout reserves
 * room for it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Item
{
	public class ItemSlot : MarketLuggageViewRectTransformUIBase
	{
		// Game Objects
		private LayoutElement layoutElement;
		public ItemView item;

		public bool IsEmpty { get { return item == null; } }

		protected override void Awake()
		{
			base.Awake();
			layoutElement = GetComponent<LayoutElement>();
		}

		public void Slot(ItemView _item, bool snapToPosition = false)
		{
			item = _item;
			item.EnterSlot(this, snapToPosition);
		}

		public void Empty()
		{
			// Requires a slotted item, because item is dereferenced before it is cleared.
			item.ExitSlot();
			item = null;
		}

		public void UpdateSize()
		{
			layoutElement.preferredWidth = item.rectTransform.sizeDelta.x;
			rectTransform.SetWidth(layoutElement.preferredWidth);

			layoutElement.preferredHeight = item.rectTransform.sizeDelta.y;
			rectTransform.SetHeight(layoutElement.preferredHeight);
		}
	}
}

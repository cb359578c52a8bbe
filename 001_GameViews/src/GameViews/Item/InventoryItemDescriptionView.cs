using UnityEngine;

namespace GameViews.Item
{
	public class InventoryItemDescriptionView : ItemDescriptionView
	{
		protected override void RefreshText()
		{
			// Assumes the item view is an InventoryItemView. The price shown is what the stack
			// sells for here; where it cannot be sold the price is hidden and the effect centred.
			GameData.MoneyValue price = (itemView as InventoryItemView).InventoryItem.SellPriceIfPossible();
			priceText.gameObject.SetActive(price.poundsFloat > 0);
			priceText.text = TextGen.Money.PriceInPounds(price);
			effectText.alignment = price.poundsFloat > 0f ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter;

			base.RefreshText();
		}
	}
}

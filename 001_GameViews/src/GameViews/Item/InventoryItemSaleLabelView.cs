namespace GameViews.Item
{
	/// <summary>
	/// Shows, while an item is held away from the suitcases, what letting go of it does: sell it
	/// here or drop it. Sell and Drop play the matching animation when it is let go.
	/// </summary>
	public class InventoryItemSaleLabelView : ItemSaleLabelView
	{
		public void Sell()
		{
			animator.SetTrigger("Sell");
		}

		public void Drop()
		{
			animator.SetTrigger("Drop");
		}

		/// <summary>
		/// The price follows the inventory, so the text is drawn again on every change.
		/// </summary>
		protected override void RefreshText()
		{
			GameData.MoneyValue price = (itemView as InventoryItemView).InventoryItem.SellPriceIfPossible();
			if (price.pence > 0)
			{
				saleText.text = "Sell for " + TextGen.Money.PriceInPounds(price) + "?";
			}
			else
			{
				saleText.text = "Drop the " + itemView.item.displayName + "?";
			}
		}
	}
}

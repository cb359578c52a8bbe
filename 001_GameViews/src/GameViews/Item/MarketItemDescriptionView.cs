/*
 * A market description that also shows the price. For a free item the price text is hidden and the
 * effect text is centred. For a positive price the price is shown and the effect text is
 * left-aligned.
 */
using UnityEngine;
using GameResources.Items;
using UnityEngine.UI;

namespace GameViews.Item
{
	public class MarketItemDescriptionView : ItemDescriptionView 
	{
		protected override void RefreshText()
		{
			GameData.MoneyValue price = (itemView as MarketItemView).MarketItem.price;
			priceText.gameObject.SetActive(price.poundsFloat > 0);
			priceText.text = TextGen.Money.PriceInPounds(price);
			effectText.alignment = price.poundsFloat > 0f ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter;

			base.RefreshText();
		}
	}
}

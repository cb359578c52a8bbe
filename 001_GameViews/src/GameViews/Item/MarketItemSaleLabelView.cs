/*
 * A market sale prompt. It offers to pack a free item by name, or to buy a priced item for its
 * price, and sets this text before the base binding refreshes.
 */
using UnityEngine;
using GameResources.Items;
using UnityEngine.UI;

namespace GameViews.Item
{
	public class MarketItemSaleLabelView : ItemSaleLabelView 
	{
		public override void SetItemView(ItemView _itemView)
		{
			GameData.MoneyValue price = (_itemView as MarketItemView).MarketItem.price;
			if (price.poundsFloat == 0)
			{
				saleText.text = "Pack the "+_itemView.item.displayName+"?";
			}
			else
			{
				saleText.text = "Buy for "+ TextGen.Money.PriceInPounds(price)+"?";
			}

			base.SetItemView(_itemView);
		}
	}
}

/*
 * Keeps this slot at the market view's mouse position each frame, so any slotted item follows the
 * cursor.
 */
using UnityEngine;

namespace GameViews.Item
{
	public class CursorItemSlot : ItemSlot
	{
		public Market.MarketAndLuggageView marketAndLuggageView;

		protected override void Update()
		{
			transform.localPosition = marketAndLuggageView.localWorldMousePosition;
			base.Update();
		}
	}
}

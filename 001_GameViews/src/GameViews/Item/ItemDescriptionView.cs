/*
 * A hover description label that fills its description and effect texts from the bound item view's
 * item whenever its text is refreshed.
 */
using GameResources.Items;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Item
{
	public class ItemDescriptionView : ItemLabelView 
	{
		// Game Objects
		public Text descriptionText;
		public Text effectText;

		public Text priceText;

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void RefreshText()
		{
			descriptionText.text = itemView.item.displayDescription;
			effectText.text = TextGen.DetailTextForItem(itemView.item);
		}
	}
}

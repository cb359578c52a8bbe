/*
 * A layout view that also writes the item's description text after the base class sets the icon
 * and the name.
 */
using GameResources.Items;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Item
{
	public class ItemExpandedLayoutView : ItemLayoutView
	{
		public Text descriptionText;

		protected override void Awake()
		{
			base.Awake();
		}

		public override void SetItem(IItem item)
		{
			base.SetItem(item);

			descriptionText.text = item.displayDescription;
		}
	}
}

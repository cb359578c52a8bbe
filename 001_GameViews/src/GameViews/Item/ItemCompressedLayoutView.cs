/*
 * A layout view that adds nothing to ItemLayoutView, so it shows only the icon and the name.
 */
using GameResources.Items;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Item
{
	public class ItemCompressedLayoutView : ItemLayoutView
	{}
}

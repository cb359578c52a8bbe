using UnityEngine;
using GameResources.Items;
using GameViews;

using GameViews.Market;
using GameViews.Luggage;

using GameViews.Item;
using Game.Luggage;

namespace GameViews.Market
{
    /// <summary>
    /// Database of assets storing prefabs, used by MarketAndLuggageView to know what
    /// prefabs to instantiate for suitcases and items.
    /// </summary>
    public class AssetDatabase : MonoBehaviour {

        public MarketItemView marketItemView;

        public MarketItemDescriptionView marketItemDescriptionView;

        public MarketItemSaleLabelView marketItemSaleLabelView;

        public InventoryItemView inventoryItemView;

        public InventoryItemDescriptionView inventoryItemDescriptionView;

        public InventoryItemSaleLabelView inventoryItemSaleLabelView;

        /// <summary>
        /// Prefab cloned for each suitcase shown in the luggage view.
        /// </summary>
        public SuitcaseView suitcaseView;

        /// <summary>
        /// Prefab for one grid row, which holds items up to its column width.
        /// </summary>
        public ItemGridRow itemContainerRow;

        /// <summary>
        /// Prefab for the slot that holds a single item view.
        /// </summary>
        public ItemSlot itemSlot;
        
    }
}

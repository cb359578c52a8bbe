/*
 * Shows the current city's market as a title, an optional subtitle and a grid of item views built
 * from the market's items. Init creates the item list and initialises the grid. Show fills the
 * texts and makes the view visible, while ClearAndHide destroys the item views and grid layout and
 * makes it transparent. The view's height follows its three parts every frame.
 */
using GameData;
using UnityEngine;
using System.Collections.Generic;
using GameViews.Item;

namespace GameViews.Market
{
    public class MarketView : ItemContainerViewBase
    {
        public UnityEngine.UI.Text titleText;
        public UnityEngine.UI.Text subtitleText;

        public MarketItemGrid marketItemGrid;

        List<ItemView> itemViews;

        UnityEngine.CanvasGroup canvasGroup;

        public IMarket Market
        {
            get
            {
                // Read through the player on every access, so it follows the current city.
                return player.marketForCurrentCity;
            }
        }

        protected override void Update()
        {
            // The height is the sum of the title, subtitle and grid heights, recomputed each
            // frame.
            float rectYSize = titleText.rectTransform.GetHeight() + subtitleText.rectTransform.GetHeight() + marketItemGrid.rectTransform.GetHeight();
            rectTransform.SetHeight(rectYSize);
            base.Update();
        }

        public override void Init(MarketAndLuggageView marketAndLuggageView)
        {
            itemViews = new List<ItemView>();

            base.Init(marketAndLuggageView);
            marketItemGrid.Init(this.marketAndLuggageView);

            canvasGroup = GetComponent<CanvasGroup>();
        }

        public override void Show()
        {
            titleText.text = Market.displayName.ToUpper();
            subtitleText.text = Market.displayDescription;

            // The subtitle is hidden when the description is null or empty.
            subtitleText.gameObject.SetActive(!subtitleText.text.IsNullOrEmpty());

            canvasGroup.alpha = 1;

            base.Show();
        }

        public override void ClearAndHide()
        {
            ClearItemViews();
            marketItemGrid.DestroyGridLayout();

            canvasGroup.alpha = 0;

            base.ClearAndHide();
        }

        protected void ClearItemViews()
        {
            // Iterates backward because DestroyItemView removes from this same list, and the final
            // Clear empties anything left over.
            for (int i = itemViews.Count - 1 ; i >= 0 ; i--) {
                DestroyItemView(itemViews[i]);
            }
            itemViews.Clear();
        }

        protected override void CreateItemViews()
        {
            foreach (var marketItem in Market.items) {
                CreateItemView(marketItem);
            }

            // The grid arranges all views at once, after every market item has a view.
            marketItemGrid.Arrange(itemViews);
        }

        public MarketItemView CreateItemView(GameData.MarketItem marketItem)
        {
            MarketItemView newItemView = InstantiateItemView();
            InitItemView(newItemView, marketItem);
            return newItemView;
        }

        MarketItemView InstantiateItemView()
        {
            return Instantiate(marketAndLuggageView.assetDatabase.marketItemView);
        }

        ItemView InitItemView(MarketItemView itemView, GameData.MarketItem marketItem)
        {
            itemView.MarketItem = marketItem;
            itemViews.Add(itemView);
            return InitItemView(itemView);
        }

        public override void DestroyItemView(ItemView itemView)
        {
            itemViews.Remove(itemView);
            base.DestroyItemView(itemView);
        }

        public override void DestroyItemSlot(ItemSlot itemSlot)
        {
            // A slot held by a grid row is destroyed by that row. Only slots that no row holds go
            // to the base.
            foreach (var row in marketItemGrid.rows) {
                if (row.itemSlots.Contains(itemSlot)) {
                    row.DestroyItemSlot(itemSlot);
                    return;
                }
            }

            base.DestroyItemSlot(itemSlot);
        }

        static GameData.IGameData gameData
        {
            get
            {
                return GameData.Static.gameData;
            }
        }

        static Game.Player.IPlayer player
        {
            get
            {
                return gameData != null ? gameData.player : null;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using GameResources.MapData;
using GameResources.Items;
using Game;
using Game.Player;

namespace GameData
{
    /// <summary>
    /// Pairing an item with the value for sale, used by the market class to
    /// store items and their prices.
    /// </summary>
    public struct MarketItem
    {
        public MarketItem(IItem item,
                          MoneyValue price)
        {
            this.item = item;
            this.price = price;
        }
        public IItem item                               { get; private set; }
        public MoneyValue price                          { get; private set; }
    }

    /// <summary>
    /// Every city's market stock and the prices of goods and suitcases in them, fixed per seed.
    /// </summary>
    public interface IMarkets
    {
        Utils.ReadOnlyDictionary<ICityInfo, ReadOnlyCollection<IItem>> marketsByCity { get; }
        /// <summary>
        /// Null when the item has no sale market.
        /// </summary>
        ICityInfo SaleMarketForItem(IItem item);
        bool SuitcasesForSaleInMarket(ICityInfo city);
        MoneyValue PriceOfSuitcaseInMarket(ICityInfo city);
        MoneyValue SalePriceOfItemInCity(IItem item, ICityInfo city);
        /// <summary>
        /// When buying, -£1 marks an item not for sale in the city.
        /// </summary>
        MoneyValue MarketPriceOfItemInCity(IItem item, ICityInfo currentLocation, bool selling);
        bool IsConsideredProfitableBuyingAndSellingItemAtPrice(IItem item, MoneyValue purchasePrice, MoneyValue salePrice, GenerousCriteria generousCriteria);
        ICityInfo PremiumMarketForItemFromCity(IItem item, ICityInfo purchaseCity);
        IMarket MarketForCity(ICityInfo city);
    }

    /// <summary>
    /// For dependency injection and persistence safety.
    /// </summary>
    [System.Serializable]
    public class IMarketsContainer : IUnifiedContainer<IMarkets>
    {
        public IMarketsContainer() {}
    }
    
    /// <summary>
    /// A market in-game for a given city that the player can visit and buy/sell items at.
    /// </summary>
    public class Market : IMarket
    {
        ICityInfo _city;
        List<MarketItem> _items = new List<MarketItem>();
        IMarkets _markets;
        
        /// <summary>
	    /// Creates a market in a given city for a given markets system by iterating over the markets system.
	    /// </summary>
	    /// <param name="city">The city the market is in.</param>
		public Market(ICityInfo city, IMarkets markets)
		{
            _city = city; _markets = markets;
			// The city must be a key in marketsByCity, or the lookup throws.
			foreach(IItem item in markets.marketsByCity[city]) {
				var price = markets.MarketPriceOfItemInCity(item, city, false);
				// Only items with a price of zero or more are listed; a negative price keeps an
				// item out of this market.
				if(price >= MoneyValue.zero)
					_items.Add(new MarketItem(item, price));
			}
            // This filtering must run after the list is built, and it depends on the player's
            // current state, so the list is only correct for the moment the market is created.
            RemoveNotForSaleItems();
		}

        public ICityInfo city
        {
            get { return _city; }
        }

        /// <summary>
        /// Items available to see in the market.
        /// </summary>
        public ReadOnlyCollection<MarketItem> items
        {
            get { return _items.AsReadOnly(); }
        }

        /// <summary>
        /// Display name for the market.
        /// </summary>
        public string displayName
        {
            get { return city.market.marketName; }
        }

        /// <summary>
        /// Display description for the market.
        /// </summary>
        public string displayDescription
        {
            get { return city.market.description; }
        }

        /// <summary>
        /// Whether or not suitcases are available for sale at the market.
        /// </summary>
        public bool sellsCases
        {
            get { return _markets.SuitcasesForSaleInMarket(city); }
        }

        /// <summary>
        /// The sale price of the suitcase in the current market.
        /// </summary>
        public string casePrice
        {
            get { return TextGen.Money.PriceInPounds(_markets.PriceOfSuitcaseInMarket(city)); }
        }
        
        /// <summary>
        /// Tests whether or not a market in this city sells a given item.
        /// </summary>
        public bool SellsItem(IItem item)
        {
            foreach(var marketItem in items)
            {
                // Items are compared by reference.
                if(marketItem.item == item)
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Removes the items the player can't buy here: unique or support items they already carry,
        /// and items they have already bought in the current city.
        /// </summary>
        void RemoveNotForSaleItems() {
            // filter
            var new_items = new List<MarketItem>();
            var p = player;
            foreach(var market_item in _items)
            {
                IItem item = market_item.item;
                // The && binds tighter than ||, so anything already bought in the current city is
                // always hidden, while unique and support items are hidden only when the player
                // already carries at least one.
                bool isNotForSale = (item.uniqueItem || item.type == ItemType.SUPPORT) && p.CarriedQuantityOfItem(item) > 0 || p.HaveBoughtItemInCurrentCity(item);
                if(!isNotForSale)
                    new_items.Add(market_item);
            }
            _items = new_items;
        }
        
        static IPlayer player { get { return Static.player; } }
    }
}

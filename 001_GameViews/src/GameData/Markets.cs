/*
 * Builds the stock lists of every city market and prices items bought and sold in them, drawing
 * all variation from Static.random's string-seeded Tweak methods. CreateGameMarkets runs on Awake
 * and again on each "GameRandomSeedIndexChanged" event. It first pins location-specific precious
 * items into hard-coded purchase cities, then fills a shuffled pool of per-item permits sized by
 * rarity, and walks cities from lowest to highest distanceEastOfLondon, pulling permits under
 * count, size, one-precious and one-timetable limits. Purchase cities noted along the way feed
 * SaleMarketForItem, which picks a sale city lazily and caches it. MarketPriceOfItemInCity
 * combines stock membership, the sale market and noise to pick a multiplier on the base price.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using UnityEngine;
using GameResources.Items;
using GameResources.MapData;

namespace GameData
{	
	public class Markets : MonoBehaviour, IMarkets
    {
		// This is so that we can ensure we never run out of street or random items when picking items for sale in markets.
		const int KMaxNumberOfSlotsInMarket = 10;

		/// <summary>
		/// Added to both London's size cap and its item-count target; at 0, London gets the same
		/// limits as any other city.
		/// </summary>
		const int kLondonBonusBoost = 0;
		/// <summary>
		/// Used twice: as the chance a hard-coded precious item is placed at all (name noise below
		/// 0.8), and as the lowest price multiplier for stocked, non-sale-market items.
		/// </summary>
		const float kProbabiltyOfIncludingLocationSpecificValuable = 0.8f;
		/// <summary>
		/// A non-London, non-Paris city sells suitcases only when its display-name noise exceeds
		/// 0.2.
		/// </summary>
		const float kProbabilityOfNoSuitcases = 0.2f;
		/// <summary>
		/// Cap applied in MarketPriceOfItemInCity before rounding, so no computed market price goes
		/// above £9500 before SupportingMaths.RoundToMeaningfulPrice.
		/// </summary>
		const int kMaxSalePriceInPounds = 9500;

		/// <summary>
		/// Both data properties below read and write straight through these containers' Result.
		/// </summary>
		public GameResources.MapData.IMapDataContainer _mapData;
		public GameResources.Items.IItemDataContainer _itemData;

        // Data Access //
		public GameResources.MapData.IMapData mapData { get { return _mapData.Result; } set { _mapData.Result = value; } }
		public GameResources.Items.IItemData itemData { get { return _itemData.Result; } set { _itemData.Result = value; } }


		//----------------------------------------------------------------------
		#region Events/Delegates

		System.EventHandler<DynamicEvent.Args> _GameRandomSeedIndexChangedHandler = null;

		#endregion
		
        
        
        //----------------------------------------------------------------------
		#region Public API
		
        public Utils.ReadOnlyDictionary<ICityInfo, ReadOnlyCollection<IItem>> marketsByCity
        {
            // View over the dictionary assigned by the most recent CreateGameMarkets run; the
            // whole dictionary is replaced on each rebuild.
            get { return _marketsByCity.AsReadOnly(); }
		}

        /// <summary>
        /// Returns the city recorded by NotePurchaseMarketOfValuableItem, or the default when none
        /// was recorded. SaleMarketForItem sets the entry to null once it has derived a sale market
        /// from it.
        /// </summary>
        public ICityInfo PurchaseCityForComputingSaleMarket(IItem item)
        {
            return _purchaseCityForComputingSaleMarket.GetOrDefault(item);
		}

		/// <summary>
		/// Returns the cached sale market if there is one. Otherwise it derives one from the noted
		/// purchase city, caches it, and nulls the purchase entry. It returns null when neither
		/// exists, for example for an ordinary item never noted.
		/// </summary>
		public ICityInfo SaleMarketForItem(IItem item)
		{
            var result = _saleMarketForItem.GetOrDefault(item);

            var purchaseCity = PurchaseCityForComputingSaleMarket(item);
            if (result == null && purchaseCity != null)
            {
                result = SaleMarketForItemFromPurchaseCity(item, purchaseCity);
                _saleMarketForItem[item] = result;
                // From here on the cache answers, so the noted purchase city is no longer needed
                // to recompute.
                _purchaseCityForComputingSaleMarket[item] = null;
            }

            return result;
		}

		/// <summary>
		/// London never sells suitcases and Paris always does. Every other city decides by its
		/// display-name noise against kProbabilityOfNoSuitcases.
		/// </summary>
		public bool SuitcasesForSaleInMarket(ICityInfo city)
		{
            if (city.isLondon)
                return false;

            if (city.name == "Paris")
                return true;

            return Static.random.TweakValueForString(city.displayName) > kProbabilityOfNoSuitcases;
        }

		/// <summary>
		/// Interpolates between £5 and £20 by noise seeded only with the continent string, so the
		/// price depends on nothing but the continent.
		/// </summary>
		public MoneyValue PriceOfSuitcaseInMarket(ICityInfo city)
        {
            var result = MoneyValue.Lerp(kSuitcasePriceRange[0], kSuitcasePriceRange[1], Static.random.TweakValueForString(city.continent));
            return SupportingMaths.RoundToMeaningfulPrice(result);
        }

		/// <summary>
		/// Per-unit selling price: the selling-mode market price divided by baseQuantity, then
		/// scaled by city noise (0.75 to 0.95) and a distance factor. For example, market £400 with
		/// baseQuantity 4 gives £100; noise 0.9 and distance 0.4 (factor 0.9) give £81 before
		/// rounding.
		/// </summary>
		public MoneyValue SalePriceOfItemInCity(IItem item, ICityInfo city)
		{
            var multiplierNoise = Mathf.Lerp(kSalePriceMultiplierRange[0], kSalePriceMultiplierRange[1], Static.random.TweakValueForString(city.displayName));
			// Linear from 1 at distanceEastOfLondon 0 to 0.75 at 1; Mathf.Lerp clamps the factor
			// outside that range.
			var distanceMultiplier = Mathf.Lerp(1, 0.75f, city.distanceEastOfLondon);

            var marketPrice = MarketPriceOfItemInCity(item, city, true);
            marketPrice /= item.stats.baseQuantity;

            return SupportingMaths.RoundToMeaningfulPrice(marketPrice * multiplierNoise * distanceMultiplier);
        }

        /// <summary>
        /// Returns zero when the city is null, has no market, is London or the base price is zero.
        /// In buying mode (selling false), it returns -£1 as a "not offered" value when the city
        /// doesn't stock the item, is its sale market, or the item is a Story item. Because of that
        /// early return, the sale-market branch and the final else branch are only reached when
        /// selling.
        /// </summary>
        public MoneyValue MarketPriceOfItemInCity(IItem item, ICityInfo currentLocation, bool selling)
        {
            MoneyValue basePrice = item.stats.basePrice;

            // A null city counts as having no market; the || then short-circuits before
            // currentLocation.isLondon is read.
            bool hasMarket = currentLocation != null ? currentLocation.hasMarket : false;
			if (!hasMarket || currentLocation.isLondon || basePrice == MoneyValue.zero)
				return MoneyValue.zero; 

            float multiplier = 1.0f;

			bool trading = !selling;
			// MarketsArrayFor scans every market on each call.
			bool inMarket = MarketsArrayFor(item).Contains(currentLocation);
			// This call can compute and cache the item's sale market as a side effect.
			bool isSaleMarket = SaleMarketForItem(item) == currentLocation;

            // Seeding with item name plus city name gives each item-and-city pair its own noise
            // value.
            float deterministicNoise = Static.random.TweakValueForString(item.name + currentLocation.name);
			
			// Trading rules //
			if (trading) 
			{
				// Only give prices for Items we have in the market
				if (!inMarket || isSaleMarket || item.type == ItemType.Story)
					return MoneyValue.ForPounds(-1);
			}

			// Sale Market should have high prices //
			if (isSaleMarket)
			{
				// Averages two noise values and maps the result onto 50x to 90x; for example, 0.4
				// and 0.6 average to 0.5, giving 70x.
				multiplier = Mathf.Lerp(50, 90, (deterministicNoise + Static.random.TweakValueForString(item.description)) / 2.0f);
			}
			else if (inMarket && !isSaleMarket)
			{
				// Distance will be inconsistent (albeit normally less valuable) so that we don't always find the big prices in the same place and make market hunting more interesting
				float distance = Mathf.Clamp(currentLocation.distanceEastOfLondon + (deterministicNoise - 0.5f) / 2.0f, 0.0f, 1.0f);

                // A stocked Timetable item sells back at its base price.
                if (selling && item.type == ItemType.Timetable)
                    multiplier = 1.0f;
                else
				    multiplier = Mathf.Lerp(kProbabiltyOfIncludingLocationSpecificValuable, 4.0f, distance);
			}
			else
			{
                // The ceiling falls as base price rises: £1 gives 31x, and £100 gives about 31 /
                // 8.32 ≈ 3.73x.
                float maxMultiplier = 31.0f / Mathf.Pow(basePrice.poundsFloat, 0.46f);

				// Adjust rarities as we have some that are more frequent than others.
                switch(item.type) {
					// Trading items get a 1.5x larger ceiling, and another 2.2x when noise exceeds
					// 0.6.
					case ItemType.Trading:
						maxMultiplier *= 1.5f;
						if (deterministicNoise > 0.6)
							maxMultiplier *= 2.2f;
						break;
					default :
						// Other types scale noise down to at most 0.65, so they reach the "best"
						// band only when raw noise is at least about 0.77. Precious items get the
						// 2.2x ceiling only in that band.
						deterministicNoise *= 0.65f;
						if (item.type == ItemType.Precious && deterministicNoise >= 0.5f)
							maxMultiplier *= 2.2f;
						break;
				}

                // Bands map noise onto the ceiling: below 0.15 to 0, 0.15 to 0.30 onto 0.05 to
                // 0.1, 0.30 to 0.50 unchanged, and 0.50 and above onto 0.90 to 1.00.
                if (deterministicNoise < 0.15f)
                    deterministicNoise = 0.0f; // Set no value below .15 return nothing... 
                                               // introduces some consistency instead of purely randomly from 0.. 
                                               // this is important so that specialist items exist in a consistent way compared to the random ones
                                               // while being hidden during this playthrough
                else if (deterministicNoise < 0.30f)
                    deterministicNoise = Mathf.Lerp(0.05f, 0.1f, (deterministicNoise-0.15f)/0.15f); // negative below
                else if (deterministicNoise < 0.50f)
                    deterministicNoise = Mathf.Lerp(0.30f, 0.5f, (deterministicNoise-0.30f)/(0.50f-0.30f)); // neutral
                else
                    deterministicNoise = Mathf.Lerp(0.90f, 1.00f, (deterministicNoise-0.50f)/0.50f); // best
                // Example: a £100 Trading item with raw noise 0.7 has a ceiling of 3.73 × 1.5 ×
                // 2.2 ≈ 12.31. The band gives 0.94, so the multiplier is 1 + 11.31 × 0.94 ≈ 11.6,
                // about £1163.
                multiplier = Mathf.Lerp(1.0f, maxMultiplier, deterministicNoise);
			}

            // Limit market prices to kMaxSalePriceInPounds at most
            var moneyValue = MoneyValue.Min(basePrice * multiplier, MoneyValue.ForPounds(kMaxSalePriceInPounds));
            
            // Rounding happens after the £9500 cap.
            return SupportingMaths.RoundToMeaningfulPrice(moneyValue);
        }

        /// <summary>
        /// Generous criteria need sale above 1.2× purchase with at least £120 gained; Strict needs
        /// 2× and £200. For example, Strict buying at £150 and selling at £350 passes (350 &gt;
        /// 300, gain 200). With a zero purchase price, sale must exceed both the minimum gain and
        /// the base price.
        /// </summary>
        public bool IsConsideredProfitableBuyingAndSellingItemAtPrice(GameResources.Items.IItem item, MoneyValue purchasePrice, MoneyValue salePrice, Game.Player.GenerousCriteria generousCriteria)
        {
            bool smallProfitToLoss = (generousCriteria == Game.Player.GenerousCriteria.Generous) ? true : false;
            float minMargin = smallProfitToLoss ? 1.2f : 2;
            MoneyValue minDifference = smallProfitToLoss ? MoneyValue.ForPounds(120) : MoneyValue.ForPounds(200);

            return (purchasePrice > MoneyValue.zero && salePrice > purchasePrice * minMargin && (salePrice - purchasePrice) >= minDifference) ||
                   (purchasePrice == MoneyValue.zero && salePrice > minDifference && salePrice > item.stats.basePrice); // zero price means it is prob a gift so always worth delivering unless already gone past its best.
        }

        /// <summary>
        /// Prefers the item's sale market. Otherwise it scans cities east of the purchase city, in
        /// the order MapUtils returns them, keeping the highest strictly profitable sale price. It
        /// stops after four profitable cities and returns null when none qualify.
        /// </summary>
        public ICityInfo PremiumMarketForItemFromCity(IItem item, ICityInfo purchaseCity)
		{
            // 1) Try to find a destination set by the game data or dynamically created at market initialisation
            // 2) Otherwise fallback to dynamically generating one based on purchase market.
			ICityInfo result = null;

            var saleMarket = SaleMarketForItem(item);
            if (saleMarket != null)
            {
                result = saleMarket;
            }
            else
            {
                MoneyValue purchasePrice;
                if (purchaseCity == null)
                {
                    Utils.Log("No purchase market found for precious item (" + item.name + "), so making one up...!");
                    var cities = mapData.cities;
                    // Without a purchase city, one is chosen from the item's hard-coded purchase
                    // markets, seeded by the item name, and valued at base price.
                    purchaseCity = cities[Static.random.TweakElementFromArrayWithSeedString<string>(item.hardCodedPurchaseMarkets, item.name)];

                    purchasePrice = item.stats.basePrice;
				}
                else
                {
                    // London uses the base price because MarketPriceOfItemInCity returns zero for
                    // London.
                    purchasePrice = purchaseCity.isLondon ? item.stats.basePrice : MarketPriceOfItemInCity(item, purchaseCity, false);
                }

                // Use the first N markets to the east of the startmarket.
                var cityNeighboursEast = MapUtils.OrderedCitiesFromListEastOfStartCity(gameData.cities.visibleCities, purchaseCity);
                // Only profitable cities count toward this limit; unprofitable ones are skipped
                // without counting.
                const int kNumberOfEastCitiesToConsider = 4;
                if (cityNeighboursEast.Count > 0)
                {
                    MoneyValue salePrice = MoneyValue.zero;
                    int considerCount = 0;
                    foreach (var city in cityNeighboursEast)
                    {
                        var thisCitySalePrice = SalePriceOfItemInCity(item, city);
                        if (IsConsideredProfitableBuyingAndSellingItemAtPrice(item, purchasePrice, thisCitySalePrice, Game.Player.GenerousCriteria.Strict))
                        {
                            if (thisCitySalePrice > salePrice)
                            {
                                result = city;
                                salePrice = thisCitySalePrice;
                            }

                            considerCount += 1;
                            if (considerCount >= kNumberOfEastCitiesToConsider)
                                break;
                        }
                    }
                }
            }

            return result;
		} 

        #endregion


        //----------------------------------------------------------------------
        #region Unity Methods

		void Awake()
		{
			// Markets are built before the listener is added, and each seed-index change rebuilds
			// them.
			CreateGameMarkets();

			// The handler is kept so OnDestroy can remove this exact listener.
			_GameRandomSeedIndexChangedHandler = DynamicEvent.AddListener("GameRandomSeedIndexChanged", (source, args) => {
				CreateGameMarkets();
			});
		}

		void OnDestroy()
		{
			DynamicEvent.RemoveListener("GameRandomSeedIndexChanged", _GameRandomSeedIndexChangedHandler);
		}
		
        #endregion


        //----------------------------------------------------------------------
        #region Private Methods
        private IGameData gameData { get { return Static.gameData; } }
        		
        /// <summary>
        /// Rebuilds all stock lists from mapData and itemData and records purchase cities and
        /// fallback sale markets. It ends by replacing _marketsByCity, so both data containers must
        /// be populated before Awake.
        /// </summary>
        private void CreateGameMarkets()
        {
            var cities = mapData.cities;
            var items = itemData.items;

            int numberOfCities = cities.Count;
            int numberOfItems = items.Count;
            Dictionary<ICityInfo, List<IItem>> itemsBuildDictionary = new Dictionary<ICityInfo, List<IItem>>();

            // Create Markets
            int availablePermits = Mathf.CeilToInt((numberOfCities * kNumberOfItemsForSale[1]) / (numberOfItems * 0.75f));

            // Permits per item are availablePermits × kRarityMultiplier[type], where
            // availablePermits = ceil(cities × 6 / (items × 0.75)). For example, 40 cities and 20
            // items give 16, so a 0.8 rarity yields 12 permits.
            List<IItem> unallocatedItems = new List<IItem>();
            // Ordering by name fixes which precious item claims a contested hard-coded city first.
            foreach (IItem item in items.Values.OrderBy(item => item.name))
            {
                int numberOfPermits;
                if (item.type == ItemType.Precious)
                {
                    if (item.hardCodedPurchaseMarkets != null)
                    {
                        // Starts at a name-seeded index and walks forward past cities already
                        // holding a pinned item, wrapping once. If every listed city is taken,
                        // addedInMarket becomes false.
                        int index = Static.random.TweakIndexForArrayWithSeedString(item.hardCodedPurchaseMarkets.Count, item.name); // alter some things with a seed
                        bool failedOnce = false;
						bool addedInMarket = true;
                        while (itemsBuildDictionary.ContainsKey(cities[item.hardCodedPurchaseMarkets[index]]))
                        {
                            index++;
                            if (index == item.hardCodedPurchaseMarkets.Count)
                            {
                                if (failedOnce)
                                {
                                    addedInMarket = false;
                                    break;
                                }
                                index = 0;
                                failedOnce = true;
							}
                        }
                        // Hard-coded precious items never enter the pool. Each is pinned as the
                        // sole starting item of one city, or left unplaced when its name noise is
                        // 0.8 or more or no free city remains.
                        numberOfPermits = 0; // put in market override instead
                        if (Static.random.TweakValueForString(item.name) < kProbabiltyOfIncludingLocationSpecificValuable && addedInMarket)
                        {
                            var purchaseCity = cities[item.hardCodedPurchaseMarkets[index]];
                            itemsBuildDictionary[purchaseCity] = new List<IItem>() { item };
                            NotePurchaseMarketOfValuableItem(item, purchaseCity);
						}
                    }
                    else
                    {
                        // Precious items without hard-coded markets get one pool permit and are
                        // placed by the per-city loop.
                        numberOfPermits = 1;
                    }
                }
                else
                {
                    numberOfPermits = (int)(availablePermits * kRarityMultiplier[(int)item.type]);
                }

                for (int i = 0; i < numberOfPermits; i++)
                {
                    unallocatedItems.Add(item);
                }

                // Story items are stocked only through the pool or London flags. Here they just
                // get a noted purchase city, or, without hard-coded markets, a direct fallback
                // sale market.
                if (item.type == ItemType.Story)
                {
                    if (item.hardCodedPurchaseMarkets != null)
                    {
                        NotePurchaseMarketOfValuableItem(item, cities[Static.random.TweakElementFromArrayWithSeedString<string>(item.hardCodedPurchaseMarkets, item.name)]);
                    }
                    else
                    {
                        // Probably the Timetable
                        Utils.Log(item.name + " is using a fall-back market");
                        _saleMarketForItem[item] = RandomFallbackMarketFor(item);
                    }
                }
            }

            // Shuffle the unallocated items, seed with index so that they are in a deterministic order
            int numUnallocated = unallocatedItems.Count;
            // Each position i is swapped with an index seeded by i and the item name, so the
            // shuffled order repeats for the same inputs.
            for (int i = 0; i < numUnallocated; i++)
            {
                IItem temp = unallocatedItems[i];
                unallocatedItems.Swap<IItem>(i, Static.random.TweakIndexForArrayWithSeedString(unallocatedItems.Count, i.ToString() + temp.name));
            }

            // For each of the cities
            foreach (var city in cities.Values.OrderBy(city => city.distanceEastOfLondon))
            {
                // Create the list of market items that we will add the non-location specific items to
                var marketItems = itemsBuildDictionary.GetOrDefault(city);
                // Pre-pinned lists are copied and then replaced in the dictionary below, so each
                // city ends with its own list.
                if (marketItems == null)
                    marketItems = new List<IItem>();
                else
                    marketItems = marketItems.CopyShallow();

                // Work out how many items the market should have on sale
                int numberOfItemsInThisMarket = (int)Mathf.Lerp(kNumberOfItemsForSale[0], kNumberOfItemsForSale[1] + 1, Static.random.TweakValueForString(city.name));

                // London Specific Rules
                bool timetableCreated = false;
                // The size cap of 10 is separate from the count target, which is Lerp(3, 7, noise)
                // truncated; noise 0.5 gives 5, and 7 appears only at noise 1.
                int maxMarketSize = KMaxNumberOfSlotsInMarket;
                if (city.isLondon)
                {
                    // Add in first time memory items.
                    foreach (var item in items.Values)
                    {
                        // Playthrough numbers are one-based against seedIndex, so seed index 0
                        // matches playthrough 1. These items bypass the pool and size checks.
                        if (item.inLondonMarketOnPlaythrough == Static.random.seedIndex + 1 || (item.inLondonMarketOnAllPlaythroughs)) // Hard coded play through
                        {
                            if (item.type == ItemType.Timetable)
                                timetableCreated = true;
                            marketItems.Add(item);
                        }
                    }
                    maxMarketSize += kLondonBonusBoost;
                    numberOfItemsInThisMarket += kLondonBonusBoost;
                }

                // marketContainsPrecious is true whenever anything was pre-placed with size above
                // zero. Outside London, only a pinned precious item is pre-placed.
                int marketSizeSoFar = ItemsUtils.SumOfSizesOf(marketItems);
                bool marketContainsPrecious = marketSizeSoFar > 0;

                // Cities without a market still get an empty entry. Cities are visited west to
                // east, so western cities pick from the pool first.
                if (city.hasMarket)
                {
                    // Per-Market permit rules
                    for (int i = unallocatedItems.Count - 1; (i >= 0) && (marketItems.Count < numberOfItemsInThisMarket) && (marketSizeSoFar < maxMarketSize); i--)
                    {
                        // Iterating from the end keeps RemoveAt(i) from shifting entries not yet
                        // visited. The loop stops at the count target or the size cap.
                        IItem item = unallocatedItems[i];

                        // A second permit for an item already here is skipped and stays in the
                        // pool for a later city.
                        if (marketItems.Contains(item)) // It's already here, not allowed again
                            continue;

						// An item too large is skipped, but smaller ones further down may still
						// fit.
						if (marketSizeSoFar + item.stats.size > maxMarketSize)
							continue;

                        // Before considering the item, make sure we can put it in the market at all
                        bool allowedInThisMarket = ((!city.isLondon && !marketContainsPrecious) || item.type != ItemType.Precious); // only a single valuable per market
                        // London never takes precious items from the pool, and other cities take
                        // one only if none is already present.
                        allowedInThisMarket &= (timetableCreated == false || item.type != ItemType.Timetable); // Only a single timetable item per market including London
                        allowedInThisMarket &= item.CanBePurchasedInContinent(city.continent);

                        if (allowedInThisMarket)
                        {
                            marketSizeSoFar += item.stats.size;
                            marketItems.Add(item);
                            // Removing the permit means each permit stocks at most one city.
                            unallocatedItems.RemoveAt(i);

                            if (item.type == ItemType.Precious)
                            {
                                marketContainsPrecious = true;
                                // Pooled precious items record this city for later sale-market
                                // derivation.
                                NotePurchaseMarketOfValuableItem(item, city);
                            }
                            else if (item.type == ItemType.Timetable)
                            {
                                timetableCreated = true;
                            }
                        }
                    }
                }

                // Add/Copy List Marked Item Created
                itemsBuildDictionary[city] = marketItems;
            }

            // Created Lookup for each city
            var dict = new Dictionary<ICityInfo, ReadOnlyCollection<IItem>>();
            // Wraps each list as read-only before publishing the new dictionary in one assignment.
            foreach (var kvp in itemsBuildDictionary)
            {
                dict[kvp.Key] = itemsBuildDictionary[kvp.Key].AsReadOnly();
            }
            _marketsByCity = dict;
        }
        
        /// <summary>
        /// A later call for the same item overwrites the earlier city.
        /// </summary>
        void NotePurchaseMarketOfValuableItem(IItem item, ICityInfo city)
        {
            _purchaseCityForComputingSaleMarket[item] = city;
		}

        /// <summary>
        /// Picks one of three fixed city names, seeded by descriptionOfItem; each name must exist
        /// in mapData.cities.
        /// </summary>
        ICityInfo RandomFallbackMarketFor(IItem item)
        {
            var cityNameOptions = new List<string> { "PontaDelgada", "Lisbon", "NewYork" };
            var name = Static.random.TweakElementFromArrayWithSeedString<string>(cityNameOptions.AsReadOnly(), item.descriptionOfItem);
            var result = mapData.cities[name];
            return result;
		}
       
        /// <summary>
        /// Hard-coded sale markets are seeded by the purchase city name, so the pick can differ by
        /// purchase city. Otherwise the pick comes from market cities east of the purchase city
        /// inside a distance window, with RandomFallbackMarketFor as the default.
        /// </summary>
        ICityInfo SaleMarketForItemFromPurchaseCity(IItem item, ICityInfo purchaseCity) {
            var cityNameMap = mapData.cities;
			ICityInfo result;
            if (item.hardCodedSaleMarkets != null) {
                result = cityNameMap[Static.random.TweakElementFromArrayWithSeedString<string>(item.hardCodedSaleMarkets, purchaseCity.name)];
			} else {
                float thisCityDistanceEast = purchaseCity.distanceEastOfLondon;
                // At purchase distance 0.5 the window is 0.055 to 0.095 further east, so a city at
                // 0.58 qualifies.
                float minDistancesAdd = Mathf.Lerp(0.03f, 0.08f, thisCityDistanceEast); // Guarantees a little distance from origin

                float maxDistancesAdd = Mathf.Lerp(0.07f, 0.12f, thisCityDistanceEast); // Guarantees a max distance is a small revisit

                result = RandomFallbackMarketFor(item);

                // Use the first N markets to the east of the startmarket.
                var citiesEastOfPurchaseCity = MapUtils.OrderedCitiesFromListEastOfStartCity(cityNameMap.Values, purchaseCity);
                // Sorting nearest-first makes the eight-city allowance below favour the closest
                // candidates.
                citiesEastOfPurchaseCity.Sort((lhs, rhs) => { return lhs.DistanceFrom(purchaseCity).CompareTo(rhs.DistanceFrom(purchaseCity)); });

                var consideredCities = new List<ICityInfo>();
                foreach (var city in citiesEastOfPurchaseCity)
                {
                    if (city.hasMarket)
                    {
                        if (city.isLondon == false && city.distanceEastOfLondon > thisCityDistanceEast + minDistancesAdd)
                        {
                            // Beyond the minimum gap, the first eight candidates are taken
                            // regardless of the upper bound; after that, only cities inside the
                            // window are added.
                            if (city.distanceEastOfLondon < thisCityDistanceEast + maxDistancesAdd || consideredCities.Count < 8)
                                consideredCities.Add(city);
                        }
                    }
                }

                if (consideredCities.Count > 0)
                {
                    result = Static.random.TweakElementFromArrayWithSeedString<ICityInfo>(consideredCities.AsReadOnly(), item.name);
                }
            }

            // Return market
            return result;
		}
        #endregion


        /// <summary>
        /// Each call returns a new Market for the city.
        /// </summary>
        public IMarket MarketForCity(ICityInfo city)
        {
            return new Market(city, this);
        }
        
        #region Private
        /// <summary>
        /// Inclusive range for a market's item-count target, also used in the permit formula.
        /// </summary>
        private readonly int[] kNumberOfItemsForSale = new[] { 3, 6 };
		private readonly float[] kSalePriceMultiplierRange = new[] { 0.75f, 0.95f };
		private readonly MoneyValue[] kSuitcasePriceRange = new[] { MoneyValue.ForPounds(5), MoneyValue.ForPounds(20) };
        /// <summary>
        /// Indexed by (int)item.type; types at indices 1 and 2 get no pool permits.
        /// </summary>
        private readonly float[] kRarityMultiplier = new[] { 1.8f, 0.0f, 0.0f, 0.8f, 0.8f, 1 };

        /// <summary>
        /// Null until the first CreateGameMarkets run.
        /// </summary>
        Dictionary<ICityInfo, ReadOnlyCollection<IItem>> _marketsByCity;
        Dictionary<IItem, ICityInfo> _purchaseCityForComputingSaleMarket = new Dictionary<IItem, ICityInfo>();
        /// <summary>
        /// Caches derived sale markets plus the fallback markets set directly for Story items.
        /// </summary>
        Dictionary<IItem, ICityInfo> _saleMarketForItem = new Dictionary<IItem, ICityInfo>();


        /// <summary>
        /// Lists every city whose current stock contains the item.
        /// </summary>
        ReadOnlyCollection<ICityInfo> MarketsArrayFor(IItem item)
        {
            List<ICityInfo> result = new List<ICityInfo>();
            foreach (var pair in marketsByCity)
            {
                ICityInfo city = pair.Key;
                ReadOnlyCollection<IItem> items = pair.Value;
                if (items.Contains(item))
                    result.Add(city);
            }
            return result.AsReadOnly();
        }
        #endregion
    }
}

/*
 * Models a suitcase as a grid four slots wide and two rows deep, holding stacks of items. Each
 * stack occupies as many neighbouring slots in its row as the item's size, starting at its x
 * position. Adding first tops up existing stacks of the same item up to the item's base quantity,
 * then opens new stacks at the first slots where they fit, scanning row by row. Each placed stack
 * keeps the list sorted by position and becomes the recently added item. Stacks are saved by item
 * name and their item is looked up again from the game's item data on load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Game.Player;
using GameData;
using GameResources.Items;
using GameResources.MapData;
using Newtonsoft.Json;
using UnityEngine;

namespace Game.Luggage {
    [JsonObject(MemberSerialization.OptIn)]
    public class InventoryItem {
        private IItem _item;

        /// <summary>
        /// Used only for serialization; setting it looks the item up by name in the global item
        /// data.
        /// </summary>
        [JsonProperty]
        private string itemName { set { _item = itemData.items[value]; } get { return _item.name; } }
        
        [JsonProperty]
        private int _quantity;

        [JsonProperty]
        private SuitcasePosition _position;

        public InventoryItem() {
            _item = null;
            _quantity = 0;
        }
        public InventoryItem(IItem item, int quantity) {
            _item = item;
            _quantity = quantity;
        }

        public IItem item { get { return _item; } }
        public int quantity { get { return _quantity; } }
        /// <summary>
        /// A stack holds at most the item's base quantity; AddItem uses this for topping up.
        /// </summary>
        public int maxQuantity { get { return item.stats.baseQuantity; } }

        public SuitcasePosition position { get { return _position; } set { _position = value; } }

        public bool isEmpty { get { return quantity <= 0; } }
        /// <summary>
        /// False outside cities and in London; otherwise true only if the item is in the player's
        /// list of items worth selling here under the Generous criteria.
        /// </summary>
        public bool isValuableHere {
            get {
                var player = Static.player;
                var currentCity = player.currentCity;
                return currentCity != null && !currentCity.isLondon &&
                    player.ItemsWorthSellingIn(currentCity, GenerousCriteria.Generous).Contains(item);
            }
        }

        public void IncreaseQuantity(int increase) { _quantity += increase; }
        public void DecreaseQuantity(int decrease) { _quantity -= decrease; }

        private static IItemData itemData { get { return GameResources.Static.itemData; } }


        /// <summary>
        /// Zero unless the player is in a city that has a market; otherwise the city's unit sale
        /// price times the stack quantity.
        /// </summary>
        public MoneyValue SellPriceIfPossible() {
            var canSell = (Static.player.state == PlayerState.City && Static.player.currentCityHasMarket);
            if (!canSell)
                return MoneyValue.zero;

            var value = Static.markets.SalePriceOfItemInCity(item, Static.player.currentCity) * quantity;
            return value;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class Suitcase {
        [JsonProperty]
        public List<InventoryItem> _contents = new List<InventoryItem>();
        /// <summary>
        /// Updated on every AddInventoryItem; the remove methods do not clear it.
        /// </summary>
        [JsonProperty]
        private InventoryItem _recentlyAddedInventoryItem;

        public Suitcase() { }

        /// <summary>
        /// Read-only view over the live list, so it reflects later changes.
        /// </summary>
        public ReadOnlyCollection<InventoryItem> contents { get { return _contents.AsReadOnly(); } }
        public bool isEmpty { get { return contents.Count == 0; } }

        public InventoryItem recentlyAddedInventoryItem {
            get { return _recentlyAddedInventoryItem; }
            private set { _recentlyAddedInventoryItem = value; }
        }

        public bool AddItem(IItem item) {
            // True if at least one unit was placed.
            return AddItem(item, 1) > 0;
        }
        /// <summary>
        /// Returns how many units were placed. Example: base quantity 5, an existing stack of 3,
        /// adding 9. Two go to the existing stack, a new stack of 5 takes the first free slot that
        /// fits, and a stack of 2 takes the next, so 9 is returned. If space runs out the result is
        /// smaller.
        /// </summary>
        public int AddItem(IItem item, int quantity) {
            var quantityRemaining = quantity;

            // First, try to top up existing stacks of the same item
            foreach (var inventoryItem in contents) {
                if ((inventoryItem.item == item) && (inventoryItem.quantity < inventoryItem.maxQuantity)) {
                    var inventoryItemMaxOffset = inventoryItem.maxQuantity - inventoryItem.quantity;
                    var inventoryItemBonus = Mathf.Min(quantityRemaining, inventoryItemMaxOffset);
                    inventoryItem.IncreaseQuantity(inventoryItemBonus);
                    quantityRemaining -= inventoryItemBonus;
                    if (quantityRemaining <= 0)
                        break;
                }
            }

            // Now scan the positions row by row, left to right within each row
            for (var positionY = 0; positionY < 2 && quantityRemaining > 0; positionY++) {
                for (var positionX = 0; positionX < 4 && quantityRemaining > 0; positionX++) {
                    // Each call opens at most one new stack and returns 0 where the item does not
                    // fit.
                    var quantityAdded = AddItem(item, quantityRemaining, new SuitcasePosition(positionX, positionY));
                    quantityRemaining -= quantityAdded;
                }
            }

            var quantityToReturn = quantity - quantityRemaining;
            return quantityToReturn;
        }
        /// <summary>
        /// Never tops up an existing stack; it opens one new stack capped at the base quantity, or
        /// adds nothing if the slots are taken.
        /// </summary>
        public int AddItem(IItem item, int quantity, SuitcasePosition position) {
            if (!CanFitItem(item, position))
                return 0;

            var maxQuantity = item.stats.baseQuantity;
            var quantityToAdd = Mathf.Min(quantity, maxQuantity);

            var inventoryItem = new InventoryItem(item, quantityToAdd);
            inventoryItem.position = position;
            AddInventoryItem(inventoryItem);

            return quantityToAdd;
        }
        /// <summary>
        /// Sorting after each add keeps contents in SuitcasePosition order, which is the order
        /// top-ups and removals walk.
        /// </summary>
        public void AddInventoryItem(InventoryItem inventoryItem) {
            _contents.Add(inventoryItem);
            SortContents();

            recentlyAddedInventoryItem = inventoryItem;
        }
        public InventoryItem ItemAtPosition(SuitcasePosition position) {
            var contents = this.contents;
            foreach (var inventoryItem in contents) {
                if (inventoryItem.position == position)
                    return inventoryItem; // Note: should not have more than one entry per position
            }
            return null;
        }

        public bool CanFitItem(IItem item, SuitcasePosition position) { return CanFitItem(item, position, SuitcasePosition.invalid); }
        /// <summary>
        /// Fits only if slots x to x+size-1 stay inside 0–3 and overlap no other stack in the same
        /// row. ignorePosition lets the stack at that position be left out, so it does not block
        /// itself. Example: x 2 with size 3 needs slots 2 to 4 and fails.
        /// </summary>
        public bool CanFitItem(IItem item, SuitcasePosition position, SuitcasePosition ignorePosition) {
            var itemSize = item.stats.size;
            var positions = Enumerable.Range(position.x, itemSize); // If we have an item at position 2 and size 3, then we need 2, 3 and 4
            var maxPositionUsed = position.x + itemSize - 1;
            if (maxPositionUsed < 4) {
                foreach (var inventoryItem in contents) {
                    if (ignorePosition == inventoryItem.position)
                        continue;

                    if (inventoryItem.position.y == position.y) {
                        var usedPositions = Enumerable.Range(inventoryItem.position.x, inventoryItem.item.stats.size);
                        var intersection = positions.Intersect(usedPositions);
                        var anyCommonPositions = intersection.Count() > 0;
                        if (anyCommonPositions)
                            return false;
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Takes units from matching stacks in sorted order, drops stacks that reach zero, and
        /// returns how many were actually removed.
        /// </summary>
        public int RemoveItem(IItem item, int quantity) {
            var quantityRemaining = quantity;

            var itemsToClear = new List<InventoryItem>();
            foreach (var inventoryItem in contents) {
                if (item == inventoryItem.item) {
                    var quantityToRemove = Mathf.Min(quantityRemaining, inventoryItem.quantity);
                    inventoryItem.DecreaseQuantity(quantityToRemove);
                    quantityRemaining -= quantityToRemove;

                    if (inventoryItem.isEmpty)
                        itemsToClear.Add(inventoryItem);

                    if (quantityRemaining <= 0)
                        break;
                }
            }

            // The list is rebuilt after the loop rather than changed while contents is being
            // enumerated.
            _contents = contents.Except(itemsToClear).ToList();

            var quantityToReturn = quantity - quantityRemaining;
            return quantityToReturn;
        }
        /// <summary>
        /// InventoryItem does not override equality, so this matches the exact instance.
        /// </summary>
        public bool RemoveInventoryItem(InventoryItem inventoryItem) {
            if (_contents.Contains(inventoryItem)) {
                _contents.Remove(inventoryItem);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Removes and returns the first stack whose position equals the given one, or null if none
        /// does.
        /// </summary>
        public InventoryItem RemoveItemAtPosition(SuitcasePosition position) {
            for (var ii = 0; ii < contents.Count; ii++) {
                var inventoryItem = contents[ii];
                if (inventoryItem.position == position) {
                    _contents.RemoveAt(ii);
                    return inventoryItem; // Note: should not have more than one entry per position
                }
            }
            return null;
        }

        /// <summary>
        /// Ordering depends entirely on SuitcasePosition.CompareTo.
        /// </summary>
        private void SortContents() {
            _contents.Sort((lhs, rhs) => lhs.position.CompareTo(rhs.position));
        }
    }
}

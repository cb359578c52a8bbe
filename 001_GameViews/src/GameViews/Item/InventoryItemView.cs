/*
 * Controls a draggable item that sits in a suitcase. While it is held, it checks whether the
 * hovered suitcase position can take it. On release it does one of three things: it moves the item
 * within or between suitcases (buying a suitcase that is only on offer), sells or drops it when
 * released outside the luggage area, or snaps it back. `UpdateValidHoveredProperties` recalculates
 * the `validDrop` state from both `UpdateHeldPosition` and the start of `Release`, so `Release`
 * always acts on fresh hover data. A dropped item becomes a market item view if the current city's
 * market lists it; otherwise its slot and view are destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameViews.Item;
using GameViews;
using GameViews.Market;
using GameViews.Luggage;

using GameResources.Items;
using Game.Luggage;

namespace GameViews.Item
{
    public class InventoryItemView : ItemView {
        
        InventoryItem inventoryItem;
        /// <summary>
        /// Setting this also sets the base `item`, so a null value throws. The name highlight is
        /// only ever added here, never reset on a later set.
        /// </summary>
        public InventoryItem InventoryItem {
            get {
                return inventoryItem;
            }
            set {
                inventoryItem = value;
                item = inventoryItem.item;
                if ( inventoryItem.isValuableHere ) {
                    nameText.color = ColorX.HexToColor("ffea5f");
                }
            }
        }

        InventoryItemDescriptionView itemDescriptionView {
            get {
                return itemDescription as InventoryItemDescriptionView;
            }
        }

        InventoryItemSaleLabelView itemSaleLabelView {
            get {
                return itemSaleLabel as InventoryItemSaleLabelView;
            }
        }

        SuitcaseView _suitcaseView;

        /// <summary>
        /// The setter detaches the handler from the old suitcase before attaching it to the new
        /// one. `OnDestroy` assigns null so the last subscription is removed.
        /// </summary>
        public SuitcaseView suitcaseView {
            get {
                return _suitcaseView;
            }
            set {
                if ( suitcaseView != null ) {
                    suitcaseView.OnChangePosition -= this.HandleOnChangePosition;
                }
                _suitcaseView = value;
                if ( suitcaseView != null ) {
                    suitcaseView.OnChangePosition += this.HandleOnChangePosition;
                }
            }
        }

        /// <summary>
        /// These two are written only when a drop is valid and otherwise keep older values, so read
        /// them only while `validDrop` is true.
        /// </summary>
        SuitcasePosition validHoveredSuitcasePosition;
        SuitcaseView validHoveredSuitcaseView;
        bool validDrop;

        protected override void Awake () {
            this.gameObject.name = "Inventory Item";
            base.Awake();
        }

        protected override void Update () {
            // The sale label shows under the same condition `Release` uses to sell: held, and over
            // neither a suitcase nor the luggage area.
            itemSaleLabelView.Showing = isHeld
            && marketAndLuggageView.luggageView.hoveredSuitcaseView == null
            && !marketAndLuggageView.luggageView.hovering;
            // This reads `inventoryItem`, so `InventoryItem` must be assigned before the first
            // `Update`.
            this.gameObject.name = "Inventory Item (" + inventoryItem.item.displayName + ")";
            base.Update();
        }

        protected override void OnDestroy() {
            suitcaseView = null;
            base.OnDestroy();
        }

        void HandleOnChangePosition( Vector2 deltaPosition ) {

        }

        protected override void UpdateHeldPosition() {
            base.UpdateHeldPosition();
            this.UpdateValidHoveredProperties();
        }

        /// <summary>
        /// `validDrop` is reset first, so any failed check leaves it false. When the hovered
        /// suitcase is the item's own, the item's current position is passed to `CanFitItem` as an
        /// extra argument; a different suitcase is tested without it.
        /// </summary>
        void UpdateValidHoveredProperties() {
            validDrop = false;
            marketAndLuggageView.luggageView.RefreshIsHoveringOnSuitcases();
            if ( marketAndLuggageView.luggageView.hoveredSuitcaseView != null ) {
                if ( GetSuitcasePosition().IsValid() ) {
                    bool canFit = false;
                    if ( marketAndLuggageView.luggageView.hoveredSuitcaseView == suitcaseView ) {
                        canFit = marketAndLuggageView.luggageView.hoveredSuitcaseView.suitcase.CanFitItem( item, GetSuitcasePosition(), this.InventoryItem.position );
                    }
                    else {
                        canFit = marketAndLuggageView.luggageView.hoveredSuitcaseView.suitcase.CanFitItem( item, GetSuitcasePosition() );
                    }

                    if ( canFit ) {
                        validHoveredSuitcaseView = marketAndLuggageView.luggageView.hoveredSuitcaseView;
                        validHoveredSuitcasePosition = GetSuitcasePosition();
                        validDrop = true;
                    }
                }
            }
        }

        protected override Vector3 GetTargetDragPosition() {
            // The offset is half the width of the blocks beyond the first. For example, size 3
            // with a block width of 40 gives 40 × 2 × 0.5 = 40 to the right, and size 1 gives no
            // offset.
            return slot.transform.position + new Vector3 ( ( suitcaseView.itemContainer.itemBlockSize.x * ( InventoryItem.item.stats.size - 1 ) * 0.5f ), 0f, 0f );
        }

        /// <summary>
        /// A price above zero pence is credited to the player, with profit noting, the sell
        /// animation and a coin sound; otherwise only the drop animation plays. In both cases the
        /// whole quantity is removed and the market view is told the inventory changed.
        /// </summary>
        void SellOrDropItem () {
            GameData.MoneyValue sellPrice = inventoryItem.SellPriceIfPossible();
            if ( sellPrice.pence > 0 ) {
                player.NoteProfitIfProfitableSelling ( item, sellPrice );
                player.GainMoney ( sellPrice );
                this.itemSaleLabelView.Sell();
                gameData.game.gameAudio.sfxController.PlayCoin( sellPrice );
            }
            else {
                this.itemSaleLabelView.Drop();
            }
            player.DropInventoryItem( InventoryItem, InventoryItem.quantity );
            marketAndLuggageView.InventoryChanged();
            // The market item lookup only happens in combined market-and-luggage mode, and only
            // after confirming the market lists this item, so `GetMarketItemFromItem` finds it.
            if ( marketAndLuggageView.mode == MarketAndLuggageViewMode.MarketAndLuggage && MarketItemExistsForItem ( item ) ) {
                ConvertToMarketItemView();
            }
            else {
                DestroyThisItem();
            }
        }

        public override void Release(bool allowChange = true) {
            UpdateValidHoveredProperties();
            if ( allowChange && validDrop ) {
                if ( validHoveredSuitcaseView != suitcaseView ) {
                    // A hovered suitcase missing from the player's list is an offered one that
                    // must be bought first. If buying fails, nothing moves and the item snaps back
                    // below.
                    bool newSuitcase = !player.suitcases.Contains ( marketAndLuggageView.luggageView.hoveredSuitcaseView.suitcase );
                    if ( newSuitcase && !gameData.player.BuyAndAddSuitcase ( marketAndLuggageView.luggageView.hoveredSuitcaseView.suitcase ) ) {
                        Debug.Log("We cannot afford the extra suitcase");

                        // The speech bubble is raised only when the player has at most two
                        // suitcases.
                        if ( player.numberOfSuitcases <= 2 ) {
                            DynamicEvent.Raise( "AddFoggSpeechBubbleToQueue", new Dictionary<string,object>{
                                {"string", "We cannot afford the extra suitcase we'd need to carry the " + item.displayName }
                            });
                        }
                    }
                    else {
                        inventoryItem.position = validHoveredSuitcasePosition;
                        if ( validHoveredSuitcaseView.ghost ) {
                            validHoveredSuitcaseView.Buy();
                            if ( GameData.Static.player.currentCity != null ) {

                                if ( GameData.Static.markets.PriceOfSuitcaseInMarket( GameData.Static.player.currentCity ).pence > 0 ) {
                                    gameData.game.gameAudio.sfxController.PlayCoin( GameData.Static.markets.PriceOfSuitcaseInMarket( GameData.Static.player.currentCity ) );
                                }
                            }
                        }
                        // The item and its slot leave the old suitcase before `suitcaseView` is
                        // reassigned, because the setter moves the event subscription. They are
                        // then added to the new suitcase and the slot is reparented into its
                        // container.
                        suitcaseView.suitcase.RemoveInventoryItem ( InventoryItem );
                        suitcaseView.itemSlots.Remove ( savedSlot );
                        suitcaseView = validHoveredSuitcaseView;
                        suitcaseView.suitcase.AddInventoryItem ( InventoryItem );
                        suitcaseView.itemSlots.Add ( savedSlot );
                        this.savedSlot.transform.SetParent( suitcaseView.itemContainer.rectTransform, false );
                        validHoveredSuitcaseView.TweenScrollRectToSuitcase();
                    }
                }
                else {
                    inventoryItem.position = validHoveredSuitcasePosition;
                }
                // The slot's local position is recomputed from `inventoryItem.position`, which was
                // just updated when the move succeeded.
                this.RestoreToSavedSlot();
                slot.transform.localPosition = suitcaseView.itemContainer.ItemToLocalPosition ( this.InventoryItem );
            }
            else if ( allowChange && marketAndLuggageView.luggageView.hoveredSuitcaseView == null && !marketAndLuggageView.luggageView.hovering ) {
                this.SellOrDropItem();
            }
            else {
                // Invalid drops, disallowed changes, and hovering over luggage without a fitting
                // position all return the item to its old place.
                this.RestoreToSavedSlot();
                slot.transform.localPosition = suitcaseView.itemContainer.ItemToLocalPosition ( this.InventoryItem );
            }
            base.Release(allowChange);
        }

        /// <summary>
        /// The new view is placed where this item was and takes the market grid's scale before this
        /// view is destroyed.
        /// </summary>
        void ConvertToMarketItemView() {
            GameData.MarketItem marketItem = GetMarketItemFromItem ( item );
            MarketItemView newItemView = marketAndLuggageView.marketView.CreateItemView ( marketItem );
            marketAndLuggageView.marketView.marketItemGrid.AddItem ( newItemView );
            newItemView.transform.position = this.transform.position;
            scaleFactor = marketAndLuggageView.marketView.marketItemGrid.itemScaleFactor;
            DestroyThisItem();
        }

        /// <summary>
        /// Needs a non-null `suitcaseView`; the slot is destroyed before the view.
        /// </summary>
        void DestroyThisItem() {
            suitcaseView.DestroyItemSlot( this.savedSlot );
            suitcaseView.DestroyItemView( this );
        }

        /// <summary>
        /// Matches by reference equality. If nothing matches it logs an error and returns an empty
        /// `MarketItem`.
        /// </summary>
        GameData.MarketItem GetMarketItemFromItem( IItem item ) {
            foreach ( GameData.MarketItem marketItem in player.marketForCurrentCity.items ) {
                if ( item == marketItem.item ) {
                    return marketItem;
                }
            }
            Debug.LogError("Shouldn't get here!");
            return new GameData.MarketItem();
        }

        bool MarketItemExistsForItem( IItem item ) {
            foreach ( GameData.MarketItem marketItem in player.marketForCurrentCity.items ) {
                if ( item == marketItem.item) {
                    return true;
                }
            }
            return false;
        }

        GameData.MarketItem CreateMarketItemFromItem() {
            return new GameData.MarketItem ( item, new GameData.MoneyValue() );
        }

        /// <summary>
        /// When there is no player, or the current city is London, the label is destroyed at once.
        /// Otherwise, if its animator is active, it is given the "Slow" flag instead of being
        /// destroyed here.
        /// </summary>
        protected override void DestroyItemSaleLabel() {
            if ( itemSaleLabelView == null ) {
                return;
            }
            if ( player == null || ( player.currentCity != null && player.currentCity.isLondon ) ) {
                GameObject.Destroy(itemSaleLabelView.gameObject);
            }
            else if ( itemSaleLabelView.animator.isActiveAndEnabled ) {
                itemSaleLabelView.animator.SetBool( "Slow", true );
            }
            else {
                GameObject.Destroy(itemSaleLabelView.gameObject);
            }
            base.DestroyItemSaleLabel();
        }

        protected override ItemDescriptionView InstantiateItemDescription() {
            return GameObject.Instantiate( marketAndLuggageView.assetDatabase.inventoryItemDescriptionView );
        }

        protected override ItemSaleLabelView InstantiateItemSaleLabel() {
            return GameObject.Instantiate( marketAndLuggageView.assetDatabase.inventoryItemSaleLabelView );
        }

        static GameData.IGameData gameData {
            get {
                return GameData.Static.gameData;
            }
        }

        /// <summary>
        /// Returns null when no game data exists, which `DestroyItemSaleLabel` checks for.
        /// </summary>
        static Game.Player.IPlayer player {
            get {
                return (gameData == null) ? null : gameData.player;
            }
        }
    }
}

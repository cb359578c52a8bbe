/*
 * An ItemView for a market offer; setting MarketItem also sets the displayed item. While held, it
 * shrinks toward suitcase size near the luggage and shows its sale prompt if it fits the hovered
 * suitcase. On release, it either buys into that suitcase and is replaced by an inventory item
 * view, or returns to its market slot.
 */
using GameResources.Items;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Item
{
	public class MarketItemView : ItemView
	{
		// Managers
		private static GameData.IGameData gameData	{ get { return GameData.Static.gameData; }}
		/// <summary>
		/// Yields null instead of throwing when game data is missing.
		/// </summary>
		private static Game.Player.IPlayer player { get { return gameData != null ? gameData.player : null; } }

		GameData.MarketItem marketItem;
		public GameData.MarketItem MarketItem
		{
			get { return marketItem; }
			set
			{
				marketItem = value;
				item = marketItem.item;
			}
		}

		private MarketItemDescriptionView itemDescriptionView
		{
			get { return itemDescription as MarketItemDescriptionView; }
		}

		private MarketItemSaleLabelView itemSaleLabelView
		{
			get { return itemSaleLabel as MarketItemSaleLabelView; }
		}

		protected override void Awake()
		{
			gameObject.name = "Market Item";
			base.Awake();
		}

		protected override void Update()
		{
			itemSaleLabelView.Showing = isHeld && marketAndLuggageView.luggageView.hoveredSuitcaseView != null && CanFitInHoveredSuitcaseAsInventoryItem();

			base.Update();
		}

		protected override void UpdateImageSize()
		{
			if (marketAndLuggageView.luggageView.suitcases.Count > 0)
			{
				// With suitcase scale 0.5 and grid scale 1, this gives 0.5. At distance 0.5 the
				// scale is Lerp(1, 0.5, 0.5) = 0.75 and the name alpha is 1 - 1 = 0.
				float scaleToSuitcase = (marketAndLuggageView.luggageView.suitcases[0].itemContainer.scaledItemScaleFactor / marketAndLuggageView.marketView.marketItemGrid.itemScaleFactor);

				rectTransform.localScale = Vector3.one * Mathf.Lerp(1f, scaleToSuitcase, marketAndLuggageView.normalizedMarketSuitcaseDistance);
				nameText.color = new Color(nameText.color.r, nameText.color.g, nameText.color.b, 1f - (marketAndLuggageView.normalizedMarketSuitcaseDistance * 2f));
			}

			base.UpdateImageSize();
		}

		public override void Release(bool allowChange = true)
		{
			base.Release(allowChange);

			Luggage.SuitcaseView suitcaseView = marketAndLuggageView.luggageView.hoveredSuitcaseView;

			// The view returns home when changes are disallowed or no suitcase is hovered.
			// Otherwise the fit check decides between buying and returning.
			if (allowChange == false || marketAndLuggageView.luggageView.hoveredSuitcaseView == null)
			{
				RestoreToSavedSlot();
			}
			else
			{
				Game.Luggage.SuitcasePosition suitcasePosition = GetSuitcasePosition();

				if (CanFitInSuitcaseAsInventoryItem(suitcaseView.suitcase, suitcasePosition))
				{
					TryBuyItem(
						suitcaseView,
						suitcasePosition);
				}
				else
				{
					RestoreToSavedSlot();
				}
			}
		}

		protected override void RestoreToSavedSlot()
		{
			// Restores the market grid's scale before going back to the market slot.
			scaleFactor = marketAndLuggageView.marketView.marketItemGrid.itemScaleFactor;

			base.RestoreToSavedSlot();
		}

		void TryBuyItem(Luggage.SuitcaseView suitcaseView, Game.Luggage.SuitcasePosition suitcasePosition)
		{
			if (player.BuyItemFromMarket(item, marketItem.price, suitcaseView.suitcase, suitcasePosition))
			{
				// The coin sound plays only for a positive price, so free items are packed
				// silently.
				if (marketItem.price.pence > 0)
				{
					gameData.game.gameAudio.sfxController.PlayCoin(marketItem.price);
				}

				ConvertToInventoryItemView(suitcaseView);

				if (marketAndLuggageView.luggageView.hoveredSuitcaseView.ghost)
				{
					marketAndLuggageView.luggageView.hoveredSuitcaseView.Buy();
				}

				marketAndLuggageView.InventoryChanged();
			}
			else
			{
				// A refused purchase also sends the item back to its market slot.
				RestoreToSavedSlot();
			}
		}

		void ConvertToInventoryItemView(Luggage.SuitcaseView suitcaseView)
		{
			// Relies on the suitcase's most recently added inventory item being the one just
			// bought.
			Game.Luggage.InventoryItem inventoryItem = suitcaseView.suitcase.recentlyAddedInventoryItem;
			InventoryItemView inventoryItemView = suitcaseView.CreateItemView(inventoryItem);
			inventoryItemView.transform.position = transform.position;

			// The new view starts at this view's position. Destroying this view then removes its
			// labels through OnDestroy.
			marketAndLuggageView.marketView.DestroyItemSlot(savedSlot);
			marketAndLuggageView.marketView.DestroyItemView(this);
		}

		/// <summary>
		/// Linear search by reference equality; it logs an error and returns null when nothing
		/// matches.
		/// </summary>
		Game.Luggage.InventoryItem GetInventoryItemFromItem(Game.Luggage.Suitcase suitcase, IItem item)
		{
			foreach (Game.Luggage.InventoryItem inventoryItem in suitcase.contents)
			{
				if (item == inventoryItem.item) { return inventoryItem;}
			}

			Debug.LogError("MarketItemView: Shouldn't get here!");
			return null;
		}

		protected override ItemDescriptionView InstantiateItemDescription()
		{
			return Instantiate(marketAndLuggageView.assetDatabase.marketItemDescriptionView);
		}

		protected override ItemSaleLabelView InstantiateItemSaleLabel()
		{
			return Instantiate(marketAndLuggageView.assetDatabase.marketItemSaleLabelView);
		}
	}
}

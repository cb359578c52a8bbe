/*
 * Base for views that own a list of ItemSlots and the ItemViews placed in them. Init must run
 * first, because it binds the market view and creates the list. Show lets subclasses build views,
 * and ClearAndHide destroys the items and then the slots. InitItemView reparents a view under the
 * shared item container and wires its hold and release events, which DestroyItemView unwires.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameResources.Items;
using GameViews.Item;

public abstract class ItemContainerViewBase : MarketLuggageViewRectTransformUIBase
{
	[HideInInspector]
	public GameViews.Market.MarketAndLuggageView marketAndLuggageView;
	public List<ItemSlot> itemSlots;

	public virtual void Init(GameViews.Market.MarketAndLuggageView marketAndLuggageView)
	{
		this.marketAndLuggageView = marketAndLuggageView;
		itemSlots = new List<ItemSlot>();
	}

	public virtual void Show()
	{
		CreateItemViews();
	}

	public virtual void ClearAndHide()
	{
		ClearItemSlotItems();
		ClearItemSlots();
	}

	protected List<ItemView> GetItemViews()
	{
		List<ItemView> itemViews = new List<ItemView>();

		foreach (ItemSlot itemSlot in itemSlots)
		{
			if (!itemSlot.IsEmpty) {itemViews.Add(itemSlot.item);}
		}

		return itemViews;
	}

	protected virtual void CreateItemViews()
	{}

	protected ItemView InitItemView(ItemView itemView)
	{
		itemView.marketAndLuggageView = marketAndLuggageView;
		itemView.transform.SetParent(marketAndLuggageView.itemContainer.transform, false);
		itemView.OnHold += marketAndLuggageView.HandleOnHoldItem;
		itemView.OnRelease += marketAndLuggageView.HandleOnReleaseItem;

		return itemView;
	}

	public virtual void DestroyItemView(ItemView itemView)
	{
		itemView.OnHold -= marketAndLuggageView.HandleOnHoldItem;
		itemView.OnRelease -= marketAndLuggageView.HandleOnReleaseItem;

		Destroy(itemView.gameObject);
	}

	protected ItemSlot CreateItemSlot()
	{
		ItemSlot itemSlot = Instantiate(marketAndLuggageView.assetDatabase.itemSlot);
		itemSlots.Add(itemSlot);

		return itemSlot;
	}

	/// <summary>
	/// Goes backwards through the list. DestroyItemView is given the slot's item only when
	/// the slot is not empty.
	/// </summary>
	protected void ClearItemSlotItems()
	{
		for (int i=itemSlots.Count-1; i>=0; i--)
		{
			// Unity defers Destroy to the end of the frame, so ClearItemSlots can still empty
			// these slots afterwards.
			if (!itemSlots[i].IsEmpty) {DestroyItemView(itemSlots[i].item);}
		}
	}

	public void ClearItemSlots()
	{
		for (int i=itemSlots.Count-1; i>=0; i--)
		{
			// Iterates backwards because DestroyItemSlot removes each slot from this list.
			DestroyItemSlot(itemSlots[i]);
		}
	}

	public virtual void DestroyItemSlot(ItemSlot itemSlot)
	{
		if (!itemSlot.IsEmpty)
		{
			itemSlot.Empty();
		}

		itemSlots.Remove(itemSlot);
		Destroy(itemSlot.gameObject);
	}
}

/*
 * Base for floating labels bound to an ItemView. Each LateUpdate places the label above the item.
 * Showing drives the Animator's "Show" bool. Text is redrawn when the label is bound and on each
 * inventory change in the market view.
 */
using GameResources.Items;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Item
{
	public class ItemLabelView : MonoBehaviour 
	{ 
		protected GameData.IGameData gameData	{ get { return GameData.Static.gameData; }}
		protected Game.Player.IPlayer player { get { return gameData.player; } }

		public ItemView itemView { get; set; }
		public RectTransform rectTransform { get; set; }
		public Animator animator { get; set; }

		private bool showing = false;
		public bool Showing
		{
			set
			{
				// Skips unchanged values because ItemView assigns Showing every frame.
				if (showing == value) {return;}
				showing = value;
				animator.SetBool("Show", showing);
			}
			get {return showing;}
		}

		protected virtual void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			animator = GetComponent<Animator>();
		}

		protected virtual void LateUpdate()
		{
			if (itemView != null)
			{
				// For an item 60 tall, this places the label 20 + 30 = 50 units above the item's
				// position.
				transform.localPosition = itemView.transform.localPosition + Vector3.up * (20 + itemView.rectTransform.GetHeight() * 0.5f);
			}
		}

		protected virtual void OnInventoryChange()
		{
			if (itemView != null)
			{
				RefreshText();
			}
		}

		protected virtual void RefreshText() { }

		public virtual void SetItemView(ItemView _itemView)
		{
			itemView = _itemView;
			// Refreshes the text on every later inventory change, and once right away.
			itemView.marketAndLuggageView.OnInventoryChanged += OnInventoryChange;
			RefreshText();
		}
	}
}

/*
 * An abstract draggable view of one item that moves through its Draggable toward its slot every
 * frame. Pressing it moves it into the market view's held-item container and remembers its
 * original slot. The global held-mouse-end event releases it. Hovering tints the view, raises it,
 * and after a delay shows its description. Subclasses supply the label prefabs, the held sizing
 * and the drag targets.
 */
using GameResources.Items;
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

namespace GameViews.Item
{
	public abstract class ItemView : MarketLuggageViewRectTransformUIBase
	{
		// Managers
		private static GameData.IGameData gameData  { get { return GameData.Static.gameData; }}

		// --- Data ---
		[SerializeField] private float _scaleFactor = 1f;
		private IItem _item;
		public IItem item
		{
			get { return _item; }
			protected set
			{
				// Also rewrites the icon and name, so value must not be null and image and
				// nameText must be assigned.
				_item = value;
				image.sprite = _item.icon;
				nameText.text = _item.displayName;
			}
		}

		public Image background;
		public Image image;
		public Text nameText;
		
		public Market.MarketAndLuggageView marketAndLuggageView { get; set; }

		private Draggable dragger;

		protected bool isHeld = false;
		protected ItemDescriptionView itemDescription;

		public float hoverDelayTime = 0.25f;
		protected ItemSaleLabelView itemSaleLabel;
		protected Vector3 savedPosition;
		public ItemSlot slot;
		protected ItemSlot savedSlot;

		public ColorTween backgroundColorTween;
		public Color idleColor;
		public Color hoveredColor;

		/// <summary>
		/// The description label shows only while this timer is in the Stopped state.
		/// </summary>
		private Timer hoverDelayTimer;

		private EventHandler<DynamicEvent.Args> _mouseUpHandler;

		public float scaleFactor
		{
			get { return _scaleFactor; }
			set
			{
				_scaleFactor = value;
				RefreshImageSize();
			}
		}

		protected override void Awake()
		{
			dragger = GetComponent<Draggable>();
			RefreshImageSize();
			base.Awake();
		}

		protected virtual void Start()
		{
			// Labels are created in Start rather than Awake because their prefabs come from
			// marketAndLuggageView, which the container assigns only after Instantiate has run
			// Awake.
			CreateItemDescription();
			CreateItemSaleLabel();

			backgroundColorTween = new ColorTween(idleColor);

			hoverDelayTimer = new Timer();

			_mouseUpHandler = DynamicEvent.AddListener(
				Game.UserInput.Constants.kEvent_UserHeldMouse_End, (src, args) =>
				{
					// Every item view hears this event, so only the held one releases.
					if (isHeld) {Release();}
				});
		}

		protected override void Update()
		{
			if (marketAndLuggageView.hoveringOverArrows)
			{
				SetHovering(false);
				backgroundColorTween.Tween(background.color, idleColor);
			}

			if (isHeld)
			{
				// While held, subclasses resize and reposition the view, and the drag target uses
				// the holding variant.
				UpdateImageSize();
				UpdateHeldPosition();
				dragger.SetDragTargetPosition(GetTargetDragPositionHolding());
			}
			else
			{
				dragger.SetDragTargetPosition(GetTargetDragPosition());
			}

			// Mouse movement above 5 restarts the delay, so the description waits until the cursor
			// settles.
			if (hovering && marketAndLuggageView.averageMouseMovement > 5f)
			{
				hoverDelayTimer.Reset();
				hoverDelayTimer.Start();
			}
			
			// Shown only while hovered, after the delay, with nothing held, and not when this item
			// is lastHeldStillHoveringItem.
			itemDescription.Showing = hovering && hoverDelayTimer.timerState == TimerState.Stopped
				&& !marketAndLuggageView.IsHoldingItemView
				&& marketAndLuggageView.lastHeldStillHoveringItem != item;

			background.color = backgroundColorTween.Loop();
			hoverDelayTimer.Loop();

			dragger.UpdateDrag();
			base.Update();
		}
		
		protected override void SetHovering(bool _hovering)
		{
			if (_hovering && marketAndLuggageView.hoveringOverArrows) {_hovering = false;}

			if (_hovering)
			{
				// Tints and raises the view only when nothing is held or this view is the held
				// one. Later siblings draw on top, so the item, then the sale label, then the
				// description end up frontmost.
				if (!marketAndLuggageView.IsHoldingItemView || marketAndLuggageView.heldItemView == this)
				{
					backgroundColorTween.Tween(background.color, hoveredColor);

					transform.SetAsLastSibling();
					itemSaleLabel.transform.SetAsLastSibling();
					itemDescription.transform.SetAsLastSibling();
				}
			}

			// The flag is also cleared during the popup delay, even if the tint and raise above
			// have already run.
			_hovering = _hovering 
				&& (!marketAndLuggageView.IsHoldingItemView || marketAndLuggageView.heldItemView == this)
				&& !marketAndLuggageView.popupDelayActive;

			if (_hovering)
			{
				hoverDelayTimer.Set(hoverDelayTime, 1);
				hoverDelayTimer.Start();
			}
			else
			{
				// A held item keeps its colour. Clearing lastHeldStillHoveringItem lets this
				// item's description show again on the next hover.
				if (!isHeld) {backgroundColorTween.Tween(background.color, idleColor);}
				
				if (marketAndLuggageView.lastHeldStillHoveringItem == item)
				{
					marketAndLuggageView.lastHeldStillHoveringItem = null;
				}
			}

			base.SetHovering(_hovering);
		}

		protected virtual void OnDestroy()
		{
			DestroyItemDescription();
			DestroyItemSaleLabel();

			DynamicEvent.RemoveListener(Game.UserInput.Constants.kEvent_UserHeldMouse_End, _mouseUpHandler);
		}

		public void OnPointerDown()
		{
			Hold();
		}

		protected virtual void Hold()
		{
			isHeld = true;
			gameData.game.gameAudio.sfxController.PlayPickUpItem();

			// The position and slot are saved before Empty clears slot. The held container's Slot
			// call then makes that container this view's slot.
			savedPosition = rectTransform.position;
			savedSlot = slot;
			slot.Empty();

			marketAndLuggageView.heldItemContainer.Slot(this);

			if (OnHold != null) {OnHold(this);}
		}

		public virtual void Release(bool allowChange = true)
		{
			isHeld = false;

			if (allowChange) gameData.game.gameAudio.sfxController.PlayDropItem();
			// Undoes the held scaling and name fade that subclasses apply. The drop sound is
			// skipped when allowChange is false.
			transform.localScale = Vector3.one;
			nameText.color = new Color(nameText.color.r, nameText.color.g, nameText.color.b, 1f);

			if (OnRelease != null) {OnRelease(this);}
		}

		protected virtual void UpdateHeldPosition()
		{}
		
		protected virtual Vector3 GetTargetDragPosition()
		{
			return slot.transform.position;
		}
		protected virtual Vector3 GetTargetDragPositionHolding()
		{
			return slot.transform.position;
		}

		public void EnterSlot(ItemSlot newSlot, bool snapToPosition = false)
		{
			slot = newSlot;
			if (snapToPosition) {transform.position = slot.transform.position;}

			// Resizing waits for the end of the frame so the slot copies a settled size. It is
			// skipped if the item has left the slot by then.
			StartCoroutine(WaitFrameAndResize());
		}

		public void ExitSlot()
		{
			slot = null;
		}

		protected virtual void RestoreToSavedSlot()
		{
			// Empties the current slot, which is the held container after Hold, and returns the
			// view to the slot saved in Hold.
			slot.Empty();
			savedSlot.Slot(this);
		}

		protected abstract ItemDescriptionView InstantiateItemDescription();

		protected abstract ItemSaleLabelView InstantiateItemSaleLabel();

		protected virtual ItemDescriptionView CreateItemDescription()
		{
			if (itemDescription != null) {return itemDescription;}

			itemDescription = InstantiateItemDescription();
			InitItemDescription(itemDescription);

			return itemDescription;
		}

		private void InitItemDescription(ItemDescriptionView newItemDescriptionView)
		{
			itemDescription.SetItemView(this);
			// Parented beside the item rather than under it, so the label can be ordered above the
			// item as a sibling.
			itemDescription.transform.SetParent(transform.parent, false);
		}

		protected void DestroyItemDescription()
		{
			if (itemDescription == null) {return;}

			Destroy(itemDescription.gameObject);
			itemDescription = null;
		}

		protected virtual ItemSaleLabelView CreateItemSaleLabel()
		{
			if (itemSaleLabel != null) {return itemSaleLabel;}

			itemSaleLabel = InstantiateItemSaleLabel();
			InitItemSaleLabel(itemSaleLabel);

			return itemSaleLabel;
		}

		private void InitItemSaleLabel(ItemSaleLabelView newItemSaleLabelView)
		{
			itemSaleLabel.SetItemView(this);
			itemSaleLabel.transform.SetParent(transform.parent, false);
		}

		protected virtual void DestroyItemSaleLabel()
		{
			if (itemSaleLabel == null) {return;}

			// The sale label is not destroyed here. It hides itself and self-destructs once its
			// animation reaches Hidden.
			itemSaleLabel.markedForDestroy = true;
			itemSaleLabel.Showing = false;
			itemSaleLabel = null;
		}

		protected bool CanFitInHoveredSuitcaseAsInventoryItem()
		{
			Game.Luggage.SuitcasePosition suitcasePosition = GetSuitcasePosition();
			Game.Luggage.Suitcase suitcase = marketAndLuggageView.luggageView.hoveredSuitcaseView.suitcase;

			return CanFitInSuitcaseAsInventoryItem(suitcase, suitcasePosition);
		}

		protected bool CanFitInSuitcaseAsInventoryItem(Game.Luggage.Suitcase suitcase, Game.Luggage.SuitcasePosition suitcasePosition)
		{
			return 
				suitcasePosition.IsValid() &&
					suitcase != null && 
					    suitcase.CanFitItem(item, suitcasePosition);
		}
		
		protected Game.Luggage.SuitcasePosition GetSuitcasePosition()
		{
			// For an item of size 3 with 40-wide blocks, this is 40 * (3 - 1) * 0.5 = 40, which
			// moves a centred position to the leftmost block's centre.
			Vector2 differenceToLeftSide = new Vector2(
					marketAndLuggageView.luggageView.hoveredSuitcaseView.itemContainer.itemBlockSize.x * ((_item.stats.size - 1) * 0.5f),
					0f);

			Vector2 itemPosition = (Vector2)transform.position - differenceToLeftSide;
			
			return (Game.Luggage.SuitcasePosition) marketAndLuggageView.luggageView.hoveredSuitcaseView.itemContainer.TransformWorldPositionToSuitcasePosition(itemPosition);
		}

		protected virtual void UpdateImageSize()
		{}

		void RefreshImageSize()
		{
			LayoutElement layoutElement = image.GetComponent<LayoutElement>();
			if (image.sprite != null)
			{
				layoutElement.preferredWidth = image.sprite.rect.width * scaleFactor;
				layoutElement.preferredHeight = image.sprite.rect.height * scaleFactor;
			}
		}

		IEnumerator WaitFrameAndResize() 
		{
			yield return new WaitForEndOfFrame();

			if (slot != null){slot.UpdateSize();}
		}

		public event OnHoldEvent OnHold;
		public delegate void OnHoldEvent (ItemView itemView);

		public event OnReleaseEvent OnRelease;
		public delegate void OnReleaseEvent (ItemView itemView);
	}
}

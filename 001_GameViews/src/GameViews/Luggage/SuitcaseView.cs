/*
 * Drives one suitcase in the luggage strip. It derives one of six display states from three
 * inputs: the ghost flag, the empty flag, and whether the suitcase is hovered while an item is
 * held. It then swaps in the matching state view. Show subscribes to the shared market view's hold
 * and release events and ClearAndHide unsubscribes, so the two calls must be paired. Each frame it
 * rescales the item grid, detects short clicks that scroll the strip onto this suitcase, and
 * reports movement through OnChangePosition. Item views are built from the suitcase's contents and
 * placed into grid cells by the item container.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameViews.Item;
using GameViews.Market;

namespace GameViews.Luggage
{
    public class SuitcaseView : ItemContainerViewBase
    {
        public delegate void OnChangeGhostStateEvent(bool ghostState);
        public delegate void OnChangePositionEvent(Vector2 deltaPosition);
        public delegate void OnEnterEvent(SuitcaseView suitcaseView);
        public delegate void OnExitEvent(SuitcaseView suitcaseView);
        public delegate void OnStateChangeEvent(SuitcaseState suitcaseState);
        public event OnChangeGhostStateEvent OnChangeGhostState;
        public event OnStateChangeEvent OnStateChange;
        public event OnEnterEvent OnEnter;
        public event OnExitEvent OnExit;
        public event OnChangePositionEvent OnChangePosition;

        public enum SuitcaseState
        {
            Normal,
            NormalHovered,
            Empty,
            EmptyHovered,
            Ghost,
            GhostHovered
        }
        [SerializeField]
        SuitcaseState _state;
        /// <summary>
        /// The setter always re-applies the view and raises OnStateChange, even when the value is
        /// unchanged, so assigning GetState() works as a refresh after any input changes.
        /// </summary>
        public SuitcaseState state
        {
            get { return _state; }
            set {
                _state = value;
                SetViewFromState(state);
                if (OnStateChange != null) {
                    OnStateChange(state);
                }
            }
        }

        public Game.Luggage.Suitcase suitcase { get; set; }

        bool _ghost;

        bool empty;

        public LuggageView luggageView;
        public SuitcaseViewItemContainer itemContainer;

        /// <summary>
        /// Only a real change does anything. OnChangeGhostState fires before the state is
        /// recomputed, so listeners see the new flag while the old state view is still showing.
        /// </summary>
        public bool ghost
        {
            get { return _ghost; }
            set
            {
                if (_ghost != value) {
                    _ghost = value;
                    if (OnChangeGhostState != null) {
                        OnChangeGhostState(_ghost);
                    }
                    state = GetState();
                }
            }
        }

        public bool Empty
        {
            get { return empty; }
            set
            {
                if (empty != value) {
                    empty = value;
                    state = GetState();
                }
            }
        }

        SuitcaseStateView _currentStateView;
        /// <summary>
        /// The previous view is hidden before the new one is shown. Assigning the view that is
        /// already current hides it and then shows it again.
        /// </summary>
        public SuitcaseStateView currentStateView
        {
            get {
                return _currentStateView;
            }
            set {
                if (_currentStateView != null) {
                    _currentStateView.Hide();
                }

                _currentStateView = value;
                _currentStateView.Show();
            }
        }

        public SuitcaseStateView purchasedIdleView;
        public SuitcaseStateView purchasedHoveredView;

        public SuitcaseStateView emptyIdleView;
        public SuitcaseStateView emptyHoveredView;

        public SuitcaseGhostIdleStateView ghostIdleView;
        public SuitcaseStateView ghostHoveredView;

        public override void Init(MarketAndLuggageView marketAndLuggageView)
        {
            base.Init(marketAndLuggageView);

            // Init hides each of these four views, so none of them shows until a state selects it.
            purchasedIdleView.Init(this);
            purchasedHoveredView.Init(this);
            ghostIdleView.Init(this);
            ghostHoveredView.Init(this);

            // Records the starting position so the first UpdateDeltaPosition compares against it
            // rather than against zero.
            UpdateLastPosition();
        }

        public override void Show()
        {
            marketAndLuggageView.OnHoldItem += HandleOnHoldItem;
            marketAndLuggageView.OnReleaseItem += HandleOnReleaseItem;

            itemContainer.CalculateItemScale();

            // Picks the state view that matches the flags at the moment of showing.
            state = GetState();

            // A new timer is made on every Show, and ClearAndHide only detaches its handler.
            validClickTimer = new Timer();
            validClickTimer.OnComplete += HandleOnCompleteValidClickTimer;
            UpdateLastPosition();

            base.Show();
        }

        public override void ClearAndHide()
        {
			marketAndLuggageView.OnHoldItem -= HandleOnHoldItem;
			marketAndLuggageView.OnReleaseItem -= HandleOnReleaseItem;

            validClickTimer.OnComplete -= HandleOnCompleteValidClickTimer;

            base.ClearAndHide();
        }

        bool clickDownValid;
        Vector2 clickDownMousePosition;
        Timer validClickTimer;

        /// <summary>
        /// When the 0.2-second window set on press runs out, the press no longer counts toward a
        /// click.
        /// </summary>
        void HandleOnCompleteValidClickTimer()
        {
            clickDownValid = false;
        }

        public void Buy()
        {
            // Clearing ghost moves this view to a purchased state, and the luggage view then
            // creates a new ghost suitcase.
            ghost = false;
            marketAndLuggageView.luggageView.OnBuyGhostSuitcase();

            TweenScrollRectToSuitcase();

            // Scrolls now and again at the end of the frame, because adding the new ghost changes
            // the layout and the second call recomputes the target from the updated positions.
            StartCoroutine(WaitFrameAndTweenScrollRectToSuitcase());
        }

        IEnumerator WaitFrameAndTweenScrollRectToSuitcase()
        {
            yield return new WaitForEndOfFrame();

            TweenScrollRectToSuitcase();
        }

        protected override void Update()
        {
            base.Update();

            itemContainer.CalculateItemScale();

            validClickTimer.Loop();

            // A left press over this suitcase while no item is held opens a 0.2-second click
            // window and remembers the pointer position.
            if (hovering && Input.GetMouseButtonDown(0) && !marketAndLuggageView.IsHoldingItemView) {
                clickDownValid = true;
                clickDownMousePosition = Input.mousePosition;
                validClickTimer.Set(0.2f, 1);
                validClickTimer.Start();
            } 

            // A release counts as a click only inside that window and within 30 pixels of the
            // press. For example, a press at (100,100) and a release at (120,110) after 0.1 s are
            // about 22.4 apart, so the strip scrolls. A release after 0.25 s does nothing because
            // the timer has cleared the flag.
            if (hovering && Input.GetMouseButtonUp(0) && !marketAndLuggageView.IsHoldingItemView && clickDownValid && Vector2.Distance(clickDownMousePosition, Input.mousePosition) < 30f) {
                OnPointerClick();
            }

            UpdateDeltaPosition();
        }

        public Vector2 deltaPosition;
        Vector2 lastPosition;

        public void UpdateDeltaPosition()
        {
            // The delta is the previous position minus the current one, so moving from x=100 to
            // x=80 gives (20,0). The event fires only for a nonzero delta.
            deltaPosition = lastPosition - (Vector2)transform.localPosition;
            UpdateLastPosition();
            if (deltaPosition != Vector2.zero && OnChangePosition != null) {
                OnChangePosition(deltaPosition);
            }
        }

        private void UpdateLastPosition()
        {
            lastPosition = transform.localPosition;
        }

        /// <summary>
        /// Fires OnEnter or OnExit according to the new hover value, which LuggageView uses to
        /// track the hovered suitcase. The state is then recomputed because the hovered states
        /// depend on it.
        /// </summary>
        protected override void SetHovering (bool _hovering)
        {
            base.SetHovering(_hovering);

            if (hovering) {
                if (OnEnter != null) {
                    OnEnter(this);
                }
            } else {
                if (OnExit != null) {
                    OnExit(this);
                }
            }

            state = GetState();
        }

        /// <summary>
        /// Holding or releasing an item cancels any pending click, so a drag is not read as a
        /// click. The state is recomputed because the hovered states need a held item.
        /// </summary>
        void HandleOnHoldItem (ItemView itemView)
        {
            clickDownValid = false;
            state = GetState();
        }

        void HandleOnReleaseItem (ItemView itemView)
        {
            clickDownValid = false;
            state = GetState();
        }


        public void OnPointerClick()
        {
            TweenScrollRectToSuitcase();
        }

        public void TweenScrollRectToSuitcase()
        {
            // The target x is the negated local x of this suitcase, which brings the suitcase to
            // the content origin. For example, a suitcase at x=640 tweens the content to x=-640
            // over 0.6 s, and y is kept.
            float scrollX = -rectTransform.localPosition.x;
            Vector2 targetPosition = new Vector2(scrollX, luggageView.positionTween.content.localPosition.y);
            luggageView.positionTween.tween.Tween(luggageView.positionTween.content.localPosition, targetPosition, 0.6f, AnimationCurveX.easeOut);
        }

        protected override void CreateItemViews()
        {
            // Without a suitcase, no item views are made.
            if (suitcase == null) {
                return;
            }

            foreach (var inventoryItem in suitcase.contents) {
                CreateItemView(inventoryItem);
            }
        }

        public InventoryItemView CreateItemView(Game.Luggage.InventoryItem inventoryItem)
        {
            InventoryItemView newItemView = InstantiateItemView(inventoryItem);
            InitItemView(newItemView, inventoryItem);
            return newItemView;
        }

        InventoryItemView InstantiateItemView(Game.Luggage.InventoryItem inventoryItem)
        {
            return Instantiate(marketAndLuggageView.assetDatabase.inventoryItemView);
        }

        /// <summary>
        /// Each item gets its own slot, parented to the grid with worldPositionStays false so it
        /// keeps local coordinates, and the slot is placed at the item's cell. The view's scale
        /// comes from the container's latest CalculateItemScale.
        /// </summary>
        protected ItemView InitItemView(InventoryItemView newItemView, Game.Luggage.InventoryItem inventoryItem)
        {
            newItemView.InventoryItem = inventoryItem;
            newItemView.suitcaseView = this;
            newItemView.scaleFactor = itemContainer.scaledItemScaleFactor;

            ItemSlot newItemSlot = CreateItemSlot();
            newItemSlot.transform.SetParent(itemContainer.rectTransform, false);
            newItemSlot.Slot(newItemView, true);
            newItemSlot.transform.localPosition = itemContainer.ItemToLocalPosition(newItemView.InventoryItem);

            return InitItemView(newItemView);
        }

        /// <summary>
        /// Priority is ghost, then empty, then normal. Each has a hovered variant that needs both
        /// hovering and a held item, so hovering alone gives the idle variant.
        /// </summary>
        SuitcaseState GetState()
        {
            if (ghost) {
                if (hovering && marketAndLuggageView.IsHoldingItemView) {
                    return SuitcaseState.GhostHovered;
                } else {
                    return SuitcaseState.Ghost;
                }
            } else {
                if (Empty) {
                    if (hovering && marketAndLuggageView.IsHoldingItemView) {
                        return SuitcaseState.EmptyHovered;
                    } else {
                        return SuitcaseState.Empty;
                    }
                } else {
                    if (hovering && marketAndLuggageView.IsHoldingItemView) {
                        return SuitcaseState.NormalHovered;
                    } else {
                        return SuitcaseState.Normal;
                    }
                }
            }
        }

        /// <summary>
        /// Maps each state to its state view. Assigning currentStateView hides whichever view was
        /// shown before.
        /// </summary>
        void SetViewFromState(SuitcaseState suitcaseState)
        {
            switch (suitcaseState) {
                case SuitcaseState.Ghost:
                    currentStateView = ghostIdleView;
                    break;
                case SuitcaseState.GhostHovered:
                    currentStateView = ghostHoveredView;
                    break;
                case SuitcaseState.Empty:
                    currentStateView = emptyIdleView;
                    break;
                case SuitcaseState.EmptyHovered:
                    currentStateView = emptyHoveredView;
                    break;
                case SuitcaseState.Normal:
                    currentStateView = purchasedIdleView;
                    break;
                case SuitcaseState.NormalHovered:
                    currentStateView = purchasedHoveredView;
                    break;
                default:
                    break;
            }
        }
    }
}

/*
 * Drives a combined market-and-luggage panel and tracks the pointer each update, both as a
 * canvas-local position and as a smoothed speed. Awake wires both child views to this object. The
 * show/hide hooks clear the child views while hiding and, when the hidden phase ends, show the
 * luggage and, depending on the mode, the market. Item hold, release and inventory changes are
 * forwarded to subscribers. Close requests and globe-camera interaction do not hide the panel
 * directly; both raise "MarketRequestedClose". Releasing an item starts a short timer that other
 * code reads through popupDelayActive.
 */
using UnityEngine;
using Game.Player;
using GameResources.Items;

namespace GameViews.Market {
    public class MarketAndLuggageView : ShowHideViewUsingAnimatorBase, IShowHideView, IMarketAndLuggageView{
        public MarketView marketView;
        public LuggageView luggageView;
        public Transform itemContainer;
        public Item.ItemSlot heldItemContainer;
        public AssetDatabase assetDatabase;
        public delegate void OnHoldItemEvent(Item.ItemView itemView);
        public delegate void OnReleaseItemEvent(Item.ItemView itemView);
        public delegate void OnInventoryChangedEvent();
        public event OnHoldItemEvent OnHoldItem;
        public event OnReleaseItemEvent OnReleaseItem;
        public event OnInventoryChangedEvent OnInventoryChanged;
        public Item.ItemView heldItemView;
        /// <summary>
        /// Set to the released item in HandleOnReleaseItem and never cleared in this class.
        /// </summary>
        public IItem lastHeldStillHoveringItem;

        private static GameData.IGameData gameData { get { return GameData.Static.gameData; } }
        private static IPlayer player { get { return gameData != null ? gameData.player : null; } }

        #region Normalized Mouse Position
        [HideInInspector]
        public Vector2 localWorldMousePosition;
        private Camera uiCamera;
        public float normalizedMarketSuitcaseDistance {
            get {
                // Relates the pointer's y to the span between the bottom edge of the market rect
                // and the top edge of the luggage rect.
                var normalizedDistance = MathX.Normalize(marketView.rectTransform.GetScreenRect().yMin, luggageView.rectTransform.GetScreenRect().yMax, localWorldMousePosition.y);
                return normalizedDistance;
            }
        }
        #endregion
        #region held & hover
        public bool IsHoldingItemView {
            get {
                return heldItemView != null;
            }
        }
        private Vector2 lastMousePosition;
        [SerializeField]
        private float _averageMouseMovement;
        public float averageMouseMovement {
            get {
                return _averageMouseMovement;
            }
            private set {
                _averageMouseMovement = value;
            }
        }
        #endregion
        [HideInInspector]
        public MarketAndLuggageViewMode mode { get; set; }
        [HideInInspector]
        public Canvas canvas;
        private Timer popupDelayTimer;
        /// <summary>
        /// Seconds the release delay runs. The timer only advances in OnViewUpdate, so it pauses
        /// whenever the view stops updating.
        /// </summary>
        private float popupDelayTime = 0.9f;
        public bool popupDelayActive {
            get {
                return popupDelayTimer.timerState == TimerState.Playing;
            }
        }
        public bool hoveringOverArrows {
            get {
                return leftScrollButton.hovering || rightScrollButton.hovering;
            }
        }
        public ScrollButton leftScrollButton;
        public ScrollButton rightScrollButton;

        private DynamicEventHelper _eventHelper = new DynamicEventHelper();

        #region event handlers
        public void OnLuggageButtonClicked () {
            Utils.Log("MarketView luggage button was clicked");
            DynamicEvent.Raise("BottomNavLuggageChosen");
            if(GameData.Static.game != null){
                GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX();
            }
        }

        public void PressEnterKey () {
            
        }

        public void PressBackKey () {
            OnCloseButtonClicked();
        }
        #endregion

        public void ShowMarketAndLuggageViews() {
            // Calls made while the panel is already shown are ignored, so the mode cannot change
            // mid-display.
            if(!isShown) {
                mode = MarketAndLuggageViewMode.MarketAndLuggage;
                Show();
            }
        }

        public void ShowLuggageView() {
            if(!isShown) {
                mode = MarketAndLuggageViewMode.Luggage;
                Show();
            }
        }

        public void OnCloseButtonClicked() {
            Utils.Log("MarketView close button was clicked");
            DynamicEvent.Raise("MarketRequestedClose");
        }

        private void Awake() {
            var canvasGO = gameObject.FindChildWithName("MarketAndLuggageCanvas");
            canvas = canvasGO.GetComponent<Canvas>();
            var marketAndLuggageView = canvasGO.FindChildWithName("MarketAndLuggage");
            showHideAnimator = marketAndLuggageView.GetComponent<Animator>();
            uiCamera = GameObject.Find("UI Camera").GetComponent<Camera>();
            popupDelayTimer = new Timer();
            marketView.Init(this);
            luggageView.Init(this);

            //Register to event when globe is rotated
            _eventHelper.AddListener("UserInteractedWithGlobeCamera", (src, data) => { OnUserInteractedWithGlobeCamera(); });
        }

        private void OnDestroy() {
            _eventHelper.RemoveAllListeners();
        }

        private void OnUserInteractedWithGlobeCamera () {
            DynamicEvent.Raise("MarketRequestedClose");
        }

        protected override void OnViewUpdate() {
            popupDelayTimer.Loop();
            UpdateAverageMouseMovement();
            SetWorldMousePosition();
            base.OnViewUpdate ();
        }

        private void UpdateAverageMouseMovement() {
            float currentMovement = Vector2.Distance(Input.mousePosition, lastMousePosition);
            // With t = deltaTime*10, a 60 fps frame (t ≈ 0.17) moves the average about a sixth of
            // the way toward this frame's pixel movement. At 10 fps or slower, Lerp clamps t to 1
            // and the average becomes just the last movement.
            averageMouseMovement = Mathf.Lerp(averageMouseMovement, currentMovement, Time.deltaTime*10);
            lastMousePosition = Input.mousePosition;
        }

        private void SetWorldMousePosition() {
            Vector2 pos;
            // If the conversion fails, the previous position is kept rather than overwritten.
            if(RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, uiCamera, out pos)) {
                localWorldMousePosition = pos;
            }
        }

        protected override void OnFullyShownEnd() {
            // Drops any dragged item before the luggage view hides, so nothing stays held.
            if (heldItemView != null) {
                heldItemView.Release(false);
            }
            luggageView.Hide();
            base.OnFullyShownEnd ();
        }

        protected override void OnFullyHiddenBegin() {
            if(heldItemView != null) {
                heldItemView.Release(false);
            }

            // Empties both child views and removes the player's empty suitcases before the base
            // hide runs.
            marketView.ClearAndHide();
            luggageView.Clear();
            luggageView.Hide();
            player.RemoveEmptySuitcases();
            showHideAnimator.SetBool("Show Instantly", false);
            base.OnFullyHiddenBegin();
        }

        protected override void OnFullyHiddenEnd() {
            showHideAnimator.SetBool("Show Instantly", true);
            // The mode set by ShowMarketAndLuggageViews or ShowLuggageView decides whether the
            // market appears or stays cleared.
            if(mode == MarketAndLuggageViewMode.MarketAndLuggage) {
                marketView.Show();
            } else {
                marketView.ClearAndHide();
            }
            luggageView.Show();
            base.OnFullyHiddenEnd();
        }

        #region public events
        public virtual void HandleOnHoldItem(Item.ItemView itemView) {
            // Stored before the event fires, so handlers already see IsHoldingItemView as true.
            heldItemView = itemView;
            if(OnHoldItem != null) {
                OnHoldItem(itemView);
            }
        }

        public virtual void HandleOnReleaseItem(Item.ItemView itemView) {
            lastHeldStillHoveringItem = itemView.item;
            // Starts the popupDelayActive window, about 0.9 s.
            popupDelayTimer.Set(popupDelayTime, 1);
            popupDelayTimer.Start();
            // Cleared before subscribers run, so they see IsHoldingItemView as false.
            heldItemView = null;
            if(OnReleaseItem != null) {
                OnReleaseItem(itemView);
            }
        }

        public void InventoryChanged() {
            if(OnInventoryChanged != null) {
                OnInventoryChanged();
            }
        }
        #endregion
    }
}

/*
 * Builds and tears down the horizontal strip of suitcase views for the player's suitcases. It adds
 * a purchasable ghost suitcase when the market sells cases. Init must run first to set the owner,
 * the list and the show/hide controller; after that, Show creates the views and Clear destroys
 * them. It tracks the hovered suitcase through each view's enter and exit events, and pads both
 * ends of the strip so the end suitcases can be centred.
 */
using UnityEngine;
using System.Collections.Generic;
using GameViews.Luggage;

namespace GameViews.Market
{
    public class LuggageView : MarketLuggageViewRectTransformUIBase
    {
        [HideInInspector]
        public MarketAndLuggageView marketAndLuggageView;

        public List<SuitcaseView> suitcases;
        public SuitcaseView ghostSuitcase;
        public SuitcaseView hoveredSuitcaseView;

        public RectTransform suitcaseContainer;
        public PositionTween positionTween;
        public UnityEngine.UI.ScrollRect scrollRect;
        public UnityEngine.UI.LayoutElement leftBookend;
        public UnityEngine.UI.LayoutElement rightBookend;

        LuggageViewShowHideController showHideController;

        public void Init(MarketAndLuggageView marketAndLuggageView)
        {
            this.showHideController = GetComponent<LuggageViewShowHideController>();
            this.marketAndLuggageView = marketAndLuggageView;
            suitcases = new List<SuitcaseView>();
        }

        private static GameData.IGameData gameData
        {
            get
            {
                return GameData.Static.gameData;
            }
        }

        private static Game.Player.IPlayer player
        {
            get
            {
                return gameData != null ? gameData.player : null;
            }
        }

        public void Show()
        {
            // Views are created before the open animation, and the content is reset to x=0 on
            // every open.
            CreateSuitcaseViews();
            showHideController.Show();
            positionTween.transform.localPosition = new Vector2(0, positionTween.transform.localPosition.y);
            gameData.game.gameAudio.sfxController.PlayOpenCaseSFX();
        }

        public void Hide()
        {
            // Closing while already hidden is ignored, so the close sound plays only once.
            if(!showHideController.isShown) {
                return;
            }

            showHideController.Hide();

            gameData.game.gameAudio.sfxController.PlayCloseCaseSFX();
        }

        public void Clear()
        {
            ClearSuitcaseViews();
        }

        protected override void Update()
        {
            RefreshBookends();
            base.Update();
        }

        private void RefreshBookends()
        {
            float canvasWidth = marketAndLuggageView.canvas.transform.GetComponent<RectTransform>().rect.width;
            float suitcaseWidth = marketAndLuggageView.assetDatabase.suitcaseView.GetComponent<UnityEngine.UI.LayoutElement>().preferredWidth;
            float suitcaseContainerSpacing = suitcaseContainer.GetComponent<UnityEngine.UI.HorizontalLayoutGroup>().spacing;

            // Each bookend is half the canvas minus half a suitcase and one spacing. For example,
            // a 1920 canvas, 600 suitcase and 20 spacing give 960-(300+20)=640, enough to scroll
            // the first or last suitcase to the centre.
            float bookendWidth = (canvasWidth * 0.5f) - ((suitcaseWidth * 0.5f) + suitcaseContainerSpacing);
            leftBookend.preferredWidth = bookendWidth;
            rightBookend.preferredWidth = bookendWidth;
        }

        private void CreateSuitcaseViews()
        {
            foreach (var suitcase in player.suitcases) {
                CreateSuitcaseView(suitcase);
			}

            // A ghost is added only in combined market-and-luggage mode, and only if the current
            // city's market sells cases.
            if (marketAndLuggageView.mode == MarketAndLuggageViewMode.MarketAndLuggage && player.marketForCurrentCity.sellsCases) {
                CreateGhostSuitcase();
            }
        }

        private void CreateGhostSuitcase()
        {
            // The ghost starts with a null suitcase and is then given a new empty one. Like the
            // others, it is also added to the suitcases list.
            ghostSuitcase = CreateSuitcaseView(null);
            ghostSuitcase.suitcase = new Game.Luggage.Suitcase();
            ghostSuitcase.ghost = true;
        }

        private SuitcaseView CreateSuitcaseView(Game.Luggage.Suitcase suitcase)
        {
            SuitcaseView newSuitcaseView = Instantiate(marketAndLuggageView.assetDatabase.suitcaseView);
			newSuitcaseView.Init(this.marketAndLuggageView);
            newSuitcaseView.luggageView = this;
            newSuitcaseView.transform.SetParent(suitcaseContainer, false);
            newSuitcaseView.suitcase = suitcase;
            // Names count from 1, using the list size before the new view is added.
            newSuitcaseView.name = "Suitcase " + (suitcases.Count + 1);
            newSuitcaseView.OnEnter += HandleOnEnterSuitcase;
            newSuitcaseView.OnExit += HandleOnExitSuitcase;
            newSuitcaseView.Show();
            suitcases.Add(newSuitcaseView);

            ScrollToCompensateForNewSuitcase(newSuitcaseView);

            return newSuitcaseView;
        }

        private void ScrollToCompensateForNewSuitcase(SuitcaseView suitcaseView)
        {
            UnityEngine.UI.HorizontalLayoutGroup suitcaseContainerLayoutGroup = suitcaseView.transform.parent.GetComponent<UnityEngine.UI.HorizontalLayoutGroup>();

            // Shifts the content by half of one suitcase width plus spacing for each suitcase
            // added, e.g. (600+20)/2=310. Forcing a canvas update applies the layout at once.
            float compensation = suitcaseView.GetComponent<UnityEngine.UI.LayoutElement>().preferredWidth + suitcaseContainerLayoutGroup.spacing;

            RectTransform contentRectTransform = scrollRect.content;
            contentRectTransform.localPosition += new Vector3(compensation * 0.5f, 0, 0); //blocks have a larger area than the suitcase; halve the width to get to the center of the block.

            Canvas.ForceUpdateCanvases();
        }

        private void ClearSuitcaseViews()
        {
            // Iterates backward because DestroySuitcaseView removes each view from the list.
            for (int i = suitcases.Count - 1 ; i >= 0; i--) {
                DestroySuitcaseView(suitcases[i]);
            }

            if (ghostSuitcase != null) {
                DestroySuitcaseView(ghostSuitcase);
            }
        }

        private void DestroySuitcaseView(SuitcaseView suitcaseView)
        {
            suitcaseView.ClearAndHide();
            // The hover handlers are detached before the view is destroyed.
            suitcaseView.OnEnter -= HandleOnEnterSuitcase;
            suitcaseView.OnExit -= HandleOnExitSuitcase;
            suitcases.Remove(suitcaseView);
            Destroy(suitcaseView.gameObject);
        }

        void HandleOnEnterSuitcase (SuitcaseView suitcaseView)
        {
            hoveredSuitcaseView = suitcaseView;
        }

        void HandleOnExitSuitcase (SuitcaseView suitcaseView)
        {
            // Clears only if the exiting view is the tracked one, so entering a new suitcase
            // before the old one reports its exit keeps the new one.
            if (hoveredSuitcaseView == suitcaseView) {
                hoveredSuitcaseView = null;
            }
        }

        public void RefreshIsHoveringOnSuitcases()
        {
            for (int i = suitcases.Count - 1 ; i >= 0; i--) {
                suitcases[i].UpdateHovering();
            }
        }

        /// <summary>
        /// Creates a fresh ghost after the previous one has been bought, so another case can be
        /// offered.
        /// </summary>
        public void OnBuyGhostSuitcase()
        {
            CreateGhostSuitcase();
        }
    }
}

// Host: builds the panels that drive the trip under GameViews: the departure view with its seven row prefabs, the
// market and luggage view with the prefabs of its AssetDatabase, the info cards, the bottom bar with Fogg's panel
// and speech bubbles, the clock, the full-screen question with its response prefab, and the fade-out; also the
// "UI Camera" the market measures the mouse with.
// Canvases are screen overlays, so their units are the screen's pixels; the UI cameras look at them square on.
using System.Collections.Generic;
using System.Reflection;
using GameViews.BottomNav;
using GameViews.Departure;
using GameViews.Departure.SubViews;
using GameViews.FullScreenQuestion;
using GameViews.InfoCard;
using GameViews.Item;
using GameViews.Luggage;
using GameViews.Market;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// The market view is built before the bottom bar because the bar's luggage button calls
        /// into it.
        /// </summary>
        static partial void BuildPanels(GameObject views)
        {
            PanelsUICamera(views, "UI Camera");
            PanelsUICamera(views, "UI Camera - FadeOutAndFullScreenQuestion");

            PanelsDepartureView(views);
            MarketAndLuggageView market = PanelsMarketAndLuggageView(views);
            PanelsInfoCardsView(views);
            PanelsBottomNavView(views, market);
            PanelsClockView(views);
            PanelsFullScreenQuestionView(views);
            PanelsFadeOutView(views);
        }

        /// <summary>An orthographic camera facing the overlay canvases, so that its rays meet them at the screen point.</summary>
        static void PanelsUICamera(GameObject views, string name)
        {
            var camera = NewChild(views, name).AddComponent<Camera>();
            camera.orthographic = true;
            // An orthographic size is half the view's height in world units, so Screen.height / 2
            // gives one unit per pixel. On a 1280 by 720 screen the size is 360.
            camera.orthographicSize = Screen.height * 0.5f;
            // The camera is centred on the screen at -100 on z, facing +z. On a 1280 by 720 screen
            // it sits at (640, 360) and sees x 0..1280, y 0..720. These values are read once, when
            // the builder runs.
            camera.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, -100f);
        }

        #region Departure

        static void PanelsDepartureView(GameObject views)
        {
            var root = NewChild(views, "DepartureView");
            var view = root.AddComponent<DepartureView>();
            // The departure panel is 520 by 600, centred.
            var panel = PanelsAnimated(NewCanvas(root, "DepartureViewCanvas"), "DepartureView", 0, 0, 520, 600);
            PanelsImage(panel, "Background", 0, 0, 520, 600);
            // These DepartureView fields are set by name through PanelsSet rather than assigned
            // directly, so each string must match a field of DepartureView exactly.
            PanelsSet(view, "_transportImage", PanelsImage(panel, "TransportImage", -200, 250, 60, 60));
            PanelsSet(view, "_journeyNameText", PanelsText(panel, "JourneyNameText", 0, 260, 360, 30));
            PanelsSet(view, "_destinationNameText", PanelsText(panel, "DestinationNameText", 0, 225, 360, 30));
            PanelsSet(view, "_departureTimeText", PanelsText(panel, "DepartureTimeText", 0, 190, 360, 30));
            PanelsSet(view, "_costText", PanelsText(panel, "CostText", 0, 155, 360, 30));
            // The close button at (230, 270) sits near the panel's top-right corner, whose edges
            // are at 260 and 300.
            PanelsSet(view, "_closeButtonObj", NewButton(panel, "CloseButton", view.OnCloseButtonClicked, 230, 270, 40, 40).gameObject);

            // ExtraContents (480 by 420, centred at y -120) is the region the row prefabs below
            // are laid into. Its VerticalLayoutGroup stacks them 10 apart.
            var extraContents = NewRect(panel, "ExtraContents", 0, -120, 480, 420);
            var resizer = extraContents.AddComponent<DepartureViewAutoResizer>();
            // The resizer is given the layout group on the same object, together with a move speed
            // of 2000.
            resizer.extraContents = extraContents.AddComponent<VerticalLayoutGroup>();
            resizer.extraContents.spacing = 10f;
            resizer.moveSpeed = 2000f;
            PanelsSet(view, "_extraContentsObj", extraContents);

            // The countdown prefab carries its own Text beside the DepartureCountdown component.
            var countdown = NewUIPrefab("DepartureCountdown", 480, 30);
            countdown.AddComponent<Text>();
            view.departureCountdownPrefab = countdown.AddComponent<DepartureCountdown>();

            var go = NewUIPrefab("GoButton", 200, 60);
            view.goButtonPrefab = go.AddComponent<GoButton>();
            NewButtonOn(go, view.goButtonPrefab.OnClicked);
            PanelsText(go, "Text", 0, 0, 200, 60).text = "GO";

            var health = NewUIPrefab("HealthInfo", 480, 80);
            view.healthInfoPrefab = health.AddComponent<HealthInfo>();
            // In each info row, BodyText spans -240..160 and the counter spans 160..240, so
            // together they fill the row's 480 width exactly.
            view.healthInfoPrefab.bodyTextUI = PanelsText(health, "BodyText", -40, 0, 400, 80);
            view.healthInfoPrefab.healthInfoTextUI = PanelsText(health, "HealthInfoText", 200, 0, 80, 40);

            var luggage = NewUIPrefab("LuggageInfo", 480, 80);
            view.luggageInfoPrefab = luggage.AddComponent<LuggageInfo>();
            view.luggageInfoPrefab.bodyTextUI = PanelsText(luggage, "BodyText", -40, 0, 400, 80);
            view.luggageInfoPrefab.counterTextUI = PanelsText(luggage, "CounterText", 200, 0, 80, 40);

            var chevron = NewUIPrefab("DoubleChevron", 80, 60);
            view.doubleChevronPrefab = chevron.AddComponent<DoubleChevron>();
            // The double chevron has no text of its own; the whole prefab is its button.
            NewButtonOn(chevron, view.doubleChevronPrefab.OnClicked);

            var textBlock = NewUIPrefab("TextBlock", 480, 80);
            view.textBlockPrefab = textBlock.AddComponent<TextBlock>();
            PanelsText(textBlock, "Text", 0, 0, 480, 80);

            var extraButton = NewUIPrefab("ExtraButton", 300, 50);
            view.extraButtonPrefab = extraButton.AddComponent<ExtraButton>();
            NewButtonOn(extraButton, view.extraButtonPrefab.OnClicked);
            PanelsText(extraButton, "ButtonText", 0, 0, 300, 50);
        }

        #endregion

        #region Market and luggage

        static MarketAndLuggageView PanelsMarketAndLuggageView(GameObject views)
        {
            // Two nested objects are both named MarketAndLuggageView; the components go on the
            // inner one.
            var root = NewChild(NewChild(views, "MarketAndLuggageView"), "MarketAndLuggageView");
            var view = root.AddComponent<MarketAndLuggageView>();
            // The prefab database is built on the same object as the view.
            view.assetDatabase = PanelsAssetDatabase(root);

            var panel = NewStretch(NewCanvas(root, "MarketAndLuggageCanvas"), "MarketAndLuggage");
            panel.AddComponent<Animator>();
            NewStretch(panel, "Background").AddComponent<Image>();

            // The market (330 tall at y 150) spans -15..315. The luggage strip (300 tall at y
            // -190) spans -340..-40, so the two don't overlap.
            var market = NewRect(panel, "MarketView", 0, 150, 900, 330);
            market.AddComponent<CanvasGroup>();
            view.marketView = market.AddComponent<MarketView>();
            view.marketView.titleText = PanelsText(market, "TitleText", 0, 145, 900, 40);
            view.marketView.subtitleText = PanelsText(market, "SubtitleText", 0, 110, 900, 30);
            var grid = NewRect(market, "MarketItemGrid", 0, -25, 600, 240);
            grid.AddComponent<VerticalLayoutGroup>();
            view.marketView.marketItemGrid = grid.AddComponent<MarketItemGrid>();
            // The grid starts with an empty row list.
            view.marketView.marketItemGrid.rows = new List<ItemGridRow>();

            var luggage = NewRect(panel, "LuggageView", 0, -190, 1280, 300);
            luggage.AddComponent<Animator>();
            luggage.AddComponent<LuggageViewShowHideController>();
            view.luggageView = luggage.AddComponent<LuggageView>();
            // The view starts with an empty suitcase list.
            view.luggageView.suitcases = new List<SuitcaseView>();
            var scrollView = NewRect(luggage, "ScrollView", 0, 0, 1280, 240);
            var suitcases = NewRect(scrollView, "Suitcases", 0, 0, 1280, 220);
            suitcases.AddComponent<HorizontalLayoutGroup>().spacing = 20f;
            // The suitcase container is shared by three users: it is the view's container, the
            // PositionTween's content and the ScrollRect's content.
            view.luggageView.suitcaseContainer = suitcases.GetComponent<RectTransform>();
            view.luggageView.positionTween = suitcases.AddComponent<PositionTween>();
            view.luggageView.positionTween.content = view.luggageView.suitcaseContainer;
            view.luggageView.scrollRect = scrollView.AddComponent<ScrollRect>();
            view.luggageView.scrollRect.content = view.luggageView.suitcaseContainer;
            // The bookends are children of LuggageView, not of Suitcases, so the layout group
            // doesn't place them. At ±630 and 10 wide, they end 5 inside the strip's ±640 edges.
            view.luggageView.leftBookend = NewRect(luggage, "Left Bookend", -630, 0, 10, 10).AddComponent<LayoutElement>();
            view.luggageView.rightBookend = NewRect(luggage, "Right Bookend", 630, 0, 10, 10).AddComponent<LayoutElement>();

            // The scroll buttons share the luggage strip's height (y -190) at x ±625.
            view.leftScrollButton = NewRect(panel, "LeftScrollButton", -625, -190, 30, 80).AddComponent<ScrollButton>();
            view.rightScrollButton = NewRect(panel, "RightScrollButton", 625, -190, 30, 80).AddComponent<ScrollButton>();
            NewButton(panel, "CloseButton", view.OnCloseButtonClicked, 610, 320, 40, 40);

            // Items is stretched over the whole panel.
            view.itemContainer = NewStretch(panel, "Items").transform;
            // HeldItem is 100 by 100, the size of an item prefab.
            var held = NewRect(panel, "HeldItem", 0, 0, 100, 100);
            held.AddComponent<LayoutElement>();
            var cursorSlot = held.AddComponent<CursorItemSlot>();
            // The cursor slot and the view point at each other: the slot knows the view, and the
            // view uses the slot as its held-item container.
            cursorSlot.marketAndLuggageView = view;
            view.heldItemContainer = cursorSlot;
            return view;
        }

        /// <summary>The prefabs of market and luggage: items, their labels, suitcases, grid rows and slots.</summary>
        static AssetDatabase PanelsAssetDatabase(GameObject root)
        {
            var database = root.AddComponent<AssetDatabase>();
            database.marketItemView = PanelsItemPrefab<MarketItemView>("Market Item");
            database.inventoryItemView = PanelsItemPrefab<InventoryItemView>("Inventory Item");
            database.marketItemDescriptionView = PanelsDescriptionPrefab<MarketItemDescriptionView>("MarketItemDescription");
            database.inventoryItemDescriptionView = PanelsDescriptionPrefab<InventoryItemDescriptionView>("InventoryItemDescription");
            database.marketItemSaleLabelView = PanelsSaleLabelPrefab<MarketItemSaleLabelView>("MarketItemSaleLabel");
            database.inventoryItemSaleLabelView = PanelsSaleLabelPrefab<InventoryItemSaleLabelView>("InventoryItemSaleLabel");

            // A row is 600 wide, the same as MarketItemGrid, and 100 tall, the same as an
            // ItemSlot.
            var row = NewUIPrefab("ItemGridRow", 600, 100);
            row.AddComponent<HorizontalLayoutGroup>();
            database.itemContainerRow = row.AddComponent<ItemGridRow>();

            var slot = NewUIPrefab("ItemSlot", 100, 100);
            slot.AddComponent<LayoutElement>();
            database.itemSlot = slot.AddComponent<ItemSlot>();

            var suitcase = NewUIPrefab("Suitcase", 300, 200);
            var layout = suitcase.AddComponent<LayoutElement>();
            // The preferred size matches the prefab's 300 by 200, so the Suitcases
            // HorizontalLayoutGroup keeps it at that size.
            layout.preferredWidth = 300f;
            layout.preferredHeight = 200f;
            var suitcaseView = suitcase.AddComponent<SuitcaseView>();
            // The six faces are stacked on the same 300 by 200 rect, each with its own Image.
            suitcaseView.purchasedIdleView = PanelsSuitcaseFace<SuitcaseStateView>(suitcase, "PurchasedIdle");
            suitcaseView.purchasedHoveredView = PanelsSuitcaseFace<SuitcaseStateView>(suitcase, "PurchasedHovered");
            suitcaseView.emptyIdleView = PanelsSuitcaseFace<SuitcaseStateView>(suitcase, "EmptyIdle");
            suitcaseView.emptyHoveredView = PanelsSuitcaseFace<SuitcaseStateView>(suitcase, "EmptyHovered");
            // Both empty faces start inactive; the purchased and ghost faces start active.
            suitcaseView.emptyIdleView.gameObject.SetActive(false);
            suitcaseView.emptyHoveredView.gameObject.SetActive(false);
            suitcaseView.ghostIdleView = PanelsSuitcaseFace<SuitcaseGhostIdleStateView>(suitcase, "GhostIdle");
            // GhostIdle is the only face built with a price text.
            suitcaseView.ghostIdleView.priceText = PanelsText(suitcaseView.ghostIdleView.gameObject, "PriceText", 0, 0, 200, 40);
            suitcaseView.ghostHoveredView = PanelsSuitcaseFace<SuitcaseStateView>(suitcase, "GhostHovered");
            // Items go into a 240 by 120 container centred in the suitcase.
            suitcaseView.itemContainer = NewRect(suitcase, "ItemContainer", 0, 0, 240, 120).AddComponent<SuitcaseViewItemContainer>();
            database.suitcaseView = suitcaseView;
            return database;
        }

        /// <summary>
        /// Each face covers the whole suitcase and carries its own Image.
        /// </summary>
        static T PanelsSuitcaseFace<T>(GameObject suitcase, string name) where T : SuitcaseStateView
        {
            var face = NewRect(suitcase, name, 0, 0, 300, 200);
            face.AddComponent<Image>();
            return face.AddComponent<T>();
        }

        /// <summary>An item: dragged (Draggable) from a press on it, with its background, image and name.</summary>
        static T PanelsItemPrefab<T>(string name) where T : ItemView
        {
            var item = NewUIPrefab(name, 100, 100);
            item.AddComponent<Draggable>();
            var background = NewStretch(item, "Background").AddComponent<Image>();
            // The image spans -20..40 vertically, and NameText (30 tall at -35) spans -50..-20
            // directly below it, within the 100 by 100 item.
            var image = NewRect(item, "Image", 0, 10, 80, 60);
            image.AddComponent<LayoutElement>();
            var view = item.AddComponent<T>();
            view.background = background;
            view.image = image.AddComponent<Image>();
            view.nameText = PanelsText(item, "NameText", 0, -35, 100, 30);
            // An idle item is drawn white at half alpha; a hovered one is drawn fully opaque
            // white.
            view.idleColor = new Color(1f, 1f, 1f, 0.5f);
            view.hoveredColor = Color.white;
            // A press on the item goes through PanelsPointerEvents to the view's OnPointerDown.
            item.AddComponent<PanelsPointerEvents>().onPointerDown.AddListener(view.OnPointerDown);
            return view;
        }

        static T PanelsDescriptionPrefab<T>(string name) where T : ItemDescriptionView
        {
            var label = NewUIPrefab(name, 260, 140);
            label.AddComponent<Animator>();
            var view = label.AddComponent<T>();
            view.descriptionText = PanelsText(label, "DescriptionText", 0, 40, 240, 50);
            view.effectText = PanelsText(label, "EffectText", 0, -20, 240, 50);
            // PriceText is offset to the lower right of the 260 by 140 label.
            view.priceText = PanelsText(label, "PriceText", 80, -55, 80, 30);
            return view;
        }

        static T PanelsSaleLabelPrefab<T>(string name) where T : ItemSaleLabelView
        {
            var label = NewUIPrefab(name, 200, 40);
            label.AddComponent<Animator>();
            var view = label.AddComponent<T>();
            // The sale text fills the whole 200 by 40 label.
            view.saleText = PanelsText(label, "SaleText", 0, 0, 200, 40);
            return view;
        }

        #endregion

        #region Info cards

        static void PanelsInfoCardsView(GameObject views)
        {
            var root = NewChild(views, "InfoCardView");
            var view = root.AddComponent<InfoCardsView>();
            // The info-card panel is 1280 by 300, 230 below the centre.
            var panel = PanelsAnimated(NewCanvas(root, "InfoCardCanvas"), "InfoCardView", 0, -230, 1280, 300);
            GlobeText(panel, "TitleText", 0, 130, 600, 40);
            var scrollContents = NewRect(NewRect(panel, "ScrollView", 0, -20, 1280, 240), "ScrollContents", 0, 0, 1280, 240);
            // The row holds a 10-wide bookend, the 1200-wide Info Cards and another 10-wide
            // bookend, with spacing 20 between them: 10 + 20 + 1200 + 20 + 10 = 1260 of the 1280
            // width.
            scrollContents.AddComponent<HorizontalLayoutGroup>().spacing = 20f;
            // The PositionTween moves the same ScrollContents rect that holds it.
            scrollContents.AddComponent<PositionTween>().content = scrollContents.GetComponent<RectTransform>();
            NewRect(scrollContents, "Left Bookend", 0, 0, 10, 240).AddComponent<LayoutElement>();
            NewRect(scrollContents, "Info Cards", 0, 0, 1200, 240).AddComponent<HorizontalLayoutGroup>().spacing = 20f;
            NewRect(scrollContents, "Right Bookend", 0, 0, 10, 240).AddComponent<LayoutElement>();

            var clue = PanelsCardPrefab<ClueCardView>("ClueCard");
            PanelsText(clue.gameObject, "ClueText", 0, 0, 280, 200);
            view.clueCardPrefab = clue;

            var departure = PanelsCardPrefab<DepartureCardView>("DepartureCard");
            GlobeText(departure.gameObject, "InfoText", 0, 40, 280, 120);
            PanelsImage(departure.gameObject, "TransportImage", -100, -70, 60, 40);
            // LuggageText sits between the transport image (x -100) and HeartText (x 100).
            PanelsText(departure.gameObject, "LuggageText", 0, -70, 60, 40);
            PanelsText(departure.gameObject, "HeartText", 100, -70, 60, 40);
            view.departureCardPrefab = departure;

            var embark = PanelsCardPrefab<EmbarkCardView>("EmbarkCard");
            PanelsText(embark.gameObject, "TransportNameText", 0, 60, 280, 40);
            // The embark card has a separate EmbarkButton inside it, which calls OnClickedEmbark.
            // It holds its own transport image and luggage and heart texts.
            var embarkButton = NewButton(embark.gameObject, "EmbarkButton", embark.OnClickedEmbark, 0, -40, 260, 80).gameObject;
            PanelsImage(embarkButton, "TransportImage", -90, 0, 60, 40);
            PanelsText(embarkButton, "LuggageText", 0, 0, 60, 40);
            PanelsText(embarkButton, "HeartText", 90, 0, 60, 40);
            view.embarkCardPrefab = embark;

            var ghost = PanelsCardPrefab<GhostCardView>("GhostCard");
            NewStretch(ghost.gameObject, "Background").AddComponent<Image>();
            PanelsText(ghost.gameObject, "DayNumbersText", 0, 70, 280, 40);
            PanelsText(ghost.gameObject, "WhenUpdatedText", 0, 25, 280, 40);
            PanelsText(ghost.gameObject, "MoneyText", -70, -50, 120, 40);
            // HealthText sits inside HealthLayout, which is placed at x 70 opposite MoneyText at x
            // -70.
            PanelsText(NewRect(ghost.gameObject, "HealthLayout", 70, -50, 120, 40), "HealthText", 0, 0, 120, 40);
            // selectedColor is a warm tint and defaultColor is plain white.
            ghost.selectedColor = new Color(1f, 0.9f, 0.6f);
            ghost.defaultColor = Color.white;
            view.ghostCardPrefab = ghost;
        }

        /// <summary>A card of the row, which a tap (OnClicked) brings to the centre.</summary>
        static T PanelsCardPrefab<T>(string name) where T : InfoCardView
        {
            var card = NewUIPrefab(name, 300, 200);
            // A preferred width of 300, matching the card's size, keeps each card 300 wide in the
            // Info Cards layout.
            card.AddComponent<LayoutElement>().preferredWidth = 300f;
            var view = card.AddComponent<T>();
            NewButtonOn(card, view.OnClicked);
            return view;
        }

        #endregion

        #region Bottom bar and Fogg

        static void PanelsBottomNavView(GameObject views, MarketAndLuggageView market)
        {
            var root = NewChild(views, "BottomNavView");
            root.AddComponent<BottomNavView>();
            // The bar spans the full 1280 width, 320 below the centre.
            var bar = PanelsAnimated(NewCanvas(root, "BottomNavViewCanvas"), "BottomNavView", 0, -320, 1280, 80);

            // The Background is created before FoggPanel and wired to the Fogg panel's
            // ClickBackground, although it is not a child of that panel.
            var background = NewRect(bar, "Background", 0, 0, 1280, 80);
            var fogg = NewRect(bar, "FoggPanel", -520, 0, 240, 80);
            fogg.AddComponent<CanvasGroup>();
            var foggPanel = fogg.AddComponent<FoggPanelView>();
            NewButtonOn(background, foggPanel.ClickBackground);
            NewButton(fogg, "FoggButton", foggPanel.ClickFogg, -60, 0, 80, 80);
            var health = NewRect(fogg, "Health", 40, 0, 60, 40);
            // Health carries both its view component and the Image that the view treats as its
            // background.
            foggPanel.health = health.AddComponent<BottomNavViewHealth>();
            foggPanel.health.backgroundImage = health.AddComponent<Image>();
            foggPanel.health.healthText = PanelsText(health, "HealthText", 0, 0, 60, 40);
            // The bubble anchor sits 200 right and 120 up from FoggPanel's centre.
            foggPanel.bubbleAnchor = NewRect(fogg, "BubbleAnchor", 200, 120, 10, 10);
            foggPanel.speechBubbleViewPrefab = PanelsSpeechBubblePrefab();

            // This button is why the market view is passed in: its clicks go to
            // market.OnLuggageButtonClicked.
            var luggageButton = NewButton(bar, "LuggageButton", market.OnLuggageButtonClicked, 580, 0, 80, 80).gameObject;
            luggageButton.AddComponent<TooltipInfo>();
            // The updater sits on the bar and is given the CanvasGroup added to the luggage
            // button.
            bar.AddComponent<LuggageButtonUpdater>().luggageButton = luggageButton.AddComponent<CanvasGroup>();
        }

        /// <summary>A speech bubble: a click on it (OnClick) advances the queue; its buttons stand in ExtraContents.</summary>
        static FoggSpeechBubbleView PanelsSpeechBubblePrefab()
        {
            var bubble = NewUIPrefab("FoggSpeechBubble", 420, 160);
            bubble.AddComponent<Animator>();
            bubble.AddComponent<Image>();
            // The Button and PanelsPointerEvents sit on the bubble itself. Clicks go to OnClick,
            // and pointer entry and exit go to OnEnter and OnExit.
            var button = bubble.AddComponent<Button>();
            var view = bubble.AddComponent<FoggSpeechBubbleView>();
            button.onClick.AddListener(view.OnClick);
            var pointer = bubble.AddComponent<PanelsPointerEvents>();
            pointer.onPointerEnter.AddListener(view.OnEnter);
            pointer.onPointerExit.AddListener(view.OnExit);
            PanelsText(bubble, "SpeechText", 0, 30, 400, 90);
            var extraContents = NewRect(bubble, "ExtraContents", 0, -45, 400, 50);
            extraContents.AddComponent<HorizontalLayoutGroup>().spacing = 10f;
            // The ExtraContents row and the additional-funds text both start inactive.
            extraContents.SetActive(false);
            view.extraContents = extraContents.transform;
            view.additionalFundsText = PanelsText(bubble, "AdditionalFundsText", 0, -75, 400, 20);
            view.additionalFundsText.gameObject.SetActive(false);

            var buttonPrefab = NewUIPrefab("FoggSpeechBubbleButton", 120, 50);
            view.buttonPrefab = buttonPrefab.AddComponent<FoggSpeechBubbleButtonView>();
            NewButtonOn(buttonPrefab, view.buttonPrefab.OnClicked);
            // A plain bubble button has one ButtonText filling its 120 by 50.
            view.buttonPrefab.buttonText = PanelsText(buttonPrefab, "ButtonText", 0, 0, 120, 50);

            var bribePrefab = NewUIPrefab("FoggSpeechBubbleBribeButton", 120, 50);
            view.bribeButtonPrefab = bribePrefab.AddComponent<FoggSpeechBubbleBribeButtonView>();
            NewButtonOn(bribePrefab, view.bribeButtonPrefab.OnClicked);
            // The bribe button splits its height: ButtonText sits at y 10 and DepartureText below
            // it at -15.
            view.bribeButtonPrefab.buttonText = PanelsText(bribePrefab, "ButtonText", 0, 10, 120, 30);
            view.bribeButtonPrefab.departureText = PanelsText(bribePrefab, "DepartureText", 0, -15, 120, 20);
            return view;
        }

        #endregion

        #region Clock, question, fade-out

        static void PanelsClockView(GameObject views)
        {
            var root = NewChild(views, "ClockView");
            var view = root.AddComponent<GameViews.ClockView>();
            // All three containers take their components from gameDataRoot, so Money and Clock
            // must already be there. _clock and _mutableClock both wrap the same Clock component.
            view._money = new GameData.IMoneyContainer { Result = gameDataRoot.GetComponent<Money>() };
            view._clock = new GameData.IClockContainer { Result = gameDataRoot.GetComponent<GameData.Clock>() };
            view._mutableClock = new GameData.IMutableClockContainer { Result = gameDataRoot.GetComponent<GameData.Clock>() };
            view.autoShowOnStartup = true;

            // The clock is at (-520, 300), the same x as the Fogg panel in the bottom bar.
            var clock = PanelsAnimated(NewCanvas(root, "Clock Canvas"), "Clock", -520, 300, 240, 120);
            var updater = clock.AddComponent<GameViews.ClockUpdater>();
            updater.clockView = view;
            // The clock button fills the 240 by 120 clock. Its clicks and hovers go to the
            // ClockUpdater, not to the ClockView.
            view.button = NewButton(clock, "ClockButton", updater.OnClockButtonClicked, 0, 0, 240, 120);
            var hover = view.button.gameObject.AddComponent<PanelsPointerEvents>();
            hover.onPointerEnter.AddListener(updater.OnClockButtonHoverIn);
            hover.onPointerExit.AddListener(updater.OnClockButtonHoverOut);
            updater.dayNumberText = GlobeText(clock, "DayNumberText", -60, 35, 110, 30);
            updater.weekdayText = GlobeText(clock, "WeekdayText", 60, 35, 110, 30);
            updater.timeText = GlobeText(clock, "TimeText", 0, 0, 220, 30);
            updater.moneyText = GlobeText(clock, "MoneyText", 0, -35, 220, 30);
            // TimeFastForward sits just right of the clock, with its own Animator.
            var expander = NewRect(clock, "TimeFastForward", 150, 0, 40, 40);
            expander.AddComponent<Animator>();
            updater.timeExpander = expander.AddComponent<TimeFastForwardShowHideController>();
        }

        static void PanelsFullScreenQuestionView(GameObject views)
        {
            var root = NewChild(views, "FullScreenQuestionView");
            var view = root.AddComponent<FullScreenQuestionView>();
            var canvas = NewCanvas(root, "Canvas");
            // Sorting order 10 puts the question above canvases with a lower order.
            canvas.GetComponent<Canvas>().sortingOrder = 10;
            var panel = NewStretch(canvas, "FullScreenQuestionView");
            panel.AddComponent<Animator>();
            panel.AddComponent<Image>();
            var contents = NewRect(panel, "Contents", 0, 0, 600, 400);
            // Title and contents are stacked 10 apart by the VerticalLayoutGroup. Their own (0, 0)
            // positions are left to it.
            contents.AddComponent<VerticalLayoutGroup>().spacing = 10f;
            PanelsText(contents, "TitleText", 0, 0, 600, 50);
            PanelsText(contents, "ContentsText", 0, 0, 600, 150);

            var response = NewUIPrefab("PossibleResponse", 600, 50);
            view.possibleResponsePrefab = response.AddComponent<PossibleResponse>();
            // Each response prefab is a 600 by 50 button whose click calls its
            // PossibleResponse.OnClicked.
            NewButtonOn(response, view.possibleResponsePrefab.OnClicked);
            PanelsText(response, "Text", 0, 0, 600, 50);
        }

        static void PanelsFadeOutView(GameObject views)
        {
            var root = NewChild(views, "FadeOutView");
            root.AddComponent<GameViews.FadeOutView.FadeOutView>();
            var canvas = NewCanvas(root, "Canvas");
            // Order 20 is higher than the question's 10, so the black fade draws over the question
            // too.
            canvas.GetComponent<Canvas>().sortingOrder = 20;
            var fade = NewStretch(canvas, "FadeOutView");
            fade.AddComponent<Animator>();
            fade.AddComponent<Image>().color = Color.black;
        }

        #endregion

        #region Building blocks

        /// <summary>A view's panel, shown and hidden by its Animator.</summary>
        static GameObject PanelsAnimated(GameObject parent, string name, float x, float y, float width, float height)
        {
            // NewRect gives position and size, and the Animator is the one the panel's view drives
            // to show and hide it.
            var obj = NewRect(parent, name, x, y, width, height);
            obj.AddComponent<Animator>();
            return obj;
        }

        static Text PanelsText(GameObject parent, string name, float x, float y, float width, float height)
        {
            // The returned Text is on a new child placed by NewRect.
            return NewRect(parent, name, x, y, width, height).AddComponent<Text>();
        }

        static Image PanelsImage(GameObject parent, string name, float x, float y, float width, float height)
        {
            // The returned Image is on a new child placed by NewRect.
            return NewRect(parent, name, x, y, width, height).AddComponent<Image>();
        }

        /// <summary>Sets a field the inspector sets, public or [SerializeField] private.</summary>
        static void PanelsSet(object target, string field, object value)
        {
            // GetField finds public and non-public instance fields of the runtime type, and public
            // ones it inherits; private fields of base types are not found. A name that isn't
            // found makes GetField return null, and SetValue then throws. A value of the wrong
            // type makes SetValue throw ArgumentException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        #endregion
    }
}

// Tests of the panels that drive the trip: the departure view, the market and luggage, the info cards, Fogg's
// speech bubbles and bribes, the clock and the full-screen question.
using System.Collections.Generic;
using System.Linq;
using Game.Luggage;
using Game.Player;
using GameData;
using GameData.Multiplayer;
using GameResources.Items;
using GameResources.MapData;
using GameViews.BottomNav;
using GameViews.FullScreenQuestion;
using GameViews.Globe;
using GameViews.Globe.Impl;
using GameViews.InfoCard;
using GameViews.Item;
using GameViews.Luggage;
using GameViews.Market;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tests
{
    public class PanelsTests
    {
        /// <summary>
        /// Full hierarchy paths to the departure view and clock objects. TextAt and Click find
        /// objects by these paths, so renaming or moving an object in the scene breaks them.
        /// </summary>
        const string kDeparture = "GameViews/DepartureView/DepartureViewCanvas/DepartureView/";
        const string kClock = "GameViews/ClockView/Clock Canvas/Clock/";

        /// <summary>
        /// These are read on each access, so they always point at the instance created by the
        /// current test's start rather than one cached from an earlier test.
        /// </summary>
        static IPlayer player { get { return GameData.Static.player; } }
        /// <summary>
        /// The cast gives the tests the concrete view's itemContainer, luggageView, marketView and
        /// mode.
        /// </summary>
        static MarketAndLuggageView market { get { return (MarketAndLuggageView)GameViews.Static.marketAndLuggageView; } }

        /// <summary>
        /// GameObject.Find returns null for a missing or inactive object, so a wrong path fails
        /// with a null reference rather than an assertion message.
        /// </summary>
        static string TextAt(string path)
        {
            return GameObject.Find(path).GetComponent<Text>().text;
        }

        static void Click(string path)
        {
            // After the click, one second of engine time runs so the views react before the caller
            // asserts.
            Host.Program.Click(path);
            EngineLoop.RunFor(1f);
        }

        static void Click(Component component)
        {
            // The click must report success, with the component's name as the failure message. The
            // same one-second run follows.
            Assert.IsTrue(PointerInput.Click(component.gameObject), component.name);
            EngineLoop.RunFor(1f);
        }

        /// <summary>Passes days until a journey leaves London now, and returns it.</summary>
        static IJourneyInfo JourneyLeavingNow()
        {
            // Moves forward one day at a time, for at most seven days, and stops as soon as any
            // journey can leave now. Each command targets the day after the clock's current day.
            // If nothing appears within seven days, First throws.
            for (int day = 0; day < 7 && player.journeysAvailableToLeaveNow.Count == 0; day++)
            {
                Host.Program.RunLine("PassTimeToDay " + (GameData.Static.clock.currentTime.days + 1));
                EngineLoop.RunFor(1f);
            }
            return player.journeysAvailableToLeaveNow.First();
        }

        static void ShowDeparture(IJourneyInfo journey)
        {
            // The journey is set before Show so the view is built from it.
            GameViews.Static.departureView.journey = journey;
            GameViews.Static.departureView.Show();
            EngineLoop.RunFor(1f);
        }

        #region Departure

        [Test]
        public void TheDepartureViewShowsTheJourneyAndGoPaysAndDeparts()
        {
            FlowTests.StartTrip();
            IJourneyInfo journey = JourneyLeavingNow();
            ShowDeparture(journey);

            // The ticket cost is read before the click, because the money check after Go compares
            // against it.
            MoneyValue cost = GameData.Static.journeyData.CostOfTicketForJourney(journey);
            Assert.AreEqual(journey.displayName.ToUpper(), TextAt(kDeparture + "JourneyNameText"));
            Assert.AreEqual("to " + journey.destinationCity.displayName.ToUpper(), TextAt(kDeparture + "DestinationNameText"));
            Assert.AreEqual("£" + cost.pounds, TextAt(kDeparture + "CostText"));
            // The departure time is shown on a twelve-hour clock. For example, 21h gives 9, and 0h
            // or 12h gives 12. Only the hour and its colon are checked.
            long hours = journey.info.departureTime.hoursPart.hours % 12;
            StringAssert.Contains((hours == 0 ? 12 : hours) + ":", TextAt(kDeparture + "DepartureTimeText"));
            // The luggage counter starts empty against the journey's slot count, for example
            // "0/3".
            Assert.AreEqual("0/" + journey.info.luggage.luggageSlots, TextAt(kDeparture + "ExtraContents/LuggageInfo(Clone)/CounterText"));
            StringAssert.Contains(journey.routeName, TextAt(kDeparture + "ExtraContents/HealthInfo(Clone)/BodyText"));

            // The money is captured just before Go. After the click, money must drop by exactly
            // the ticket cost, the player must have left the City state and the view must be
            // closed.
            MoneyValue money = player.money;
            Click(kDeparture + "ExtraContents/Go Button");
            Assert.AreEqual(money - cost, player.money);
            Assert.AreNotEqual(PlayerState.City, player.state);
            Assert.IsFalse(GameViews.Static.departureView.isShown);
        }

        [Test]
        public void TheBackKeyClosesTheDepartureViewAndTheEnterKeyBoards()
        {
            FlowTests.StartTrip();
            IJourneyInfo journey = JourneyLeavingNow();
            ShowDeparture(journey);
            // Escape closes the view without boarding. The view is then shown again so that Return
            // can be tested on its own.
            Host.Program.RunLine("key Escape");
            EngineLoop.RunFor(1f);
            Assert.IsFalse(GameViews.Static.departureView.isShown);

            ShowDeparture(journey);
            Host.Program.RunLine("key Return");
            EngineLoop.RunFor(1f);
            Assert.AreNotEqual(PlayerState.City, player.state);
        }

        [Test]
        public void AnUnaffordableTicketHasNoGoButton()
        {
            FlowTests.StartTrip();
            IJourneyInfo journey = JourneyLeavingNow();
            // Money is set to zero before the view is shown, so the view is built in its
            // unaffordable form. There is no Go button, so Find returns null, and a text block
            // explains why.
            Host.Program.RunLine("SetMoney 0");
            ShowDeparture(journey);

            Assert.IsNull(GameObject.Find(kDeparture + "ExtraContents/Go Button"));
            StringAssert.Contains("more than we can pay", TextAt(kDeparture + "ExtraContents/TextBlock(Clone)/Text"));
            // The double chevron is the only way out here, and using it leaves the player in the
            // city.
            Click(kDeparture + "ExtraContents/DoubleChevron(Clone)");
            Assert.IsFalse(GameViews.Static.departureView.isShown);
            Assert.AreEqual(PlayerState.City, player.state);
        }

        #endregion

        #region Market and luggage

        /// <summary>Starts a trip in Paris, whose market sells suitcases and asks a price for its goods.</summary>
        static void StartInParis()
        {
            FlowTests.StartTrip();
            Host.Program.RunLine("TeleportTo Paris");
            EngineLoop.RunFor(1f);
        }

        static void OpenMarket()
        {
            GameViews.Static.marketAndLuggageView.ShowMarketAndLuggageViews();
            EngineLoop.RunFor(1f);
        }

        static T[] ItemViews<T>() where T : ItemView
        {
            // Market and carried item views both sit under the same itemContainer, so the type
            // argument chooses which kind is returned.
            return market.itemContainer.GetComponentsInChildren<T>();
        }

        static SuitcaseView[] Suitcases(bool ghost)
        {
            // Owned suitcases have ghost false. The ghost suitcase is the spare one that is bought
            // by dropping an item into it.
            return market.luggageView.suitcases.Where(suitcase => suitcase.ghost == ghost).ToArray();
        }

        /// <summary>Where the held item stands when it goes into the suitcase at column x, row y.</summary>
        static Vector2 Slot(SuitcaseView suitcase, int x, int y, IItem item)
        {
            SuitcaseViewItemContainer container = suitcase.itemContainer;
            // The slot's world position is shifted right by half a block for each block beyond the
            // first. For example, with 40-wide blocks, an item of size 3 moves 40 to the right,
            // while an item of size 1 is not moved.
            return container.SuitcasePositionToWorldPosition(new SuitcasePosition(x, y))
                + new Vector2(container.itemBlockSize.x * (item.stats.size - 1) * 0.5f, 0f);
        }

        /// <summary>
        /// Takes the item (the press on it) while the mouse is held at the place it goes to (on a screen overlay,
        /// world units are pixels), lets it follow the mouse there and lets go.
        /// </summary>
        static void Drag(ItemView item, Vector2 to)
        {
            // The mouse is pressed at the target before the item is clicked, so the item is picked
            // up and carried there during the first second. Releasing in the second second drops
            // it.
            Input.SimulateMouse(to, 0, true);
            PointerInput.Click(item.gameObject);
            EngineLoop.RunFor(1f);
            Input.SimulateMouse(to, 0, false);
            EngineLoop.RunFor(1f);
        }

        /// <summary>
        /// The centre of the market grid is the drop point for selling.
        /// </summary>
        static Vector2 marketCentre { get { return market.marketView.marketItemGrid.transform.position; } }

        [Test]
        public void TheBottomBarsLuggageButtonOpensAndClosesTheLuggage()
        {
            StartInParis();
            Click("GameViews/BottomNavView/BottomNavViewCanvas/BottomNavView/LuggageButton");
            Assert.IsTrue(market.isShown);
            Assert.AreEqual(MarketAndLuggageViewMode.Luggage, market.mode);
            // A second press of the same button closes the luggage view.
            Click("GameViews/BottomNavView/BottomNavViewCanvas/BottomNavView/LuggageButton");
            Assert.IsFalse(market.isShown);
        }

        [Test]
        public void AMarketItemDraggedIntoASuitcaseIsBought()
        {
            StartInParis();
            OpenMarket();
            MarketItemView item = ItemViews<MarketItemView>().First();
            MoneyValue money = player.money;

            Drag(item, Slot(Suitcases(false).First(), 1, 1, item.item));
            // The price must be positive so that the money check really shows a charge.
            Assert.Greater(item.MarketItem.price.pence, 0);
            Assert.AreEqual(money - item.MarketItem.price, player.money);
            InventoryItem bought = player.suitcases[0].contents.Single();
            Assert.AreEqual(item.item, bought.item);
            Assert.AreEqual(new SuitcasePosition(1, 1), bought.position);
            // Exactly one carried view exists, bound to the bought entry, and the bought item's
            // market view has left the screen.
            Assert.AreEqual(bought, ItemViews<InventoryItemView>().Single().InventoryItem);
            Assert.IsFalse(ItemViews<MarketItemView>().Contains(item));
        }

        [Test]
        public void AnItemDraggedOutOfTheLuggageIsSoldBackToTheMarket()
        {
            StartInParis();
            IItem item = player.marketForCurrentCity.items.First().item;
            // The item goes straight into the model before the market opens, so the view is built
            // already carrying it.
            player.suitcases[0].AddItem(item, item.stats.baseQuantity);
            OpenMarket();
            InventoryItemView carried = ItemViews<InventoryItemView>().Single();
            MoneyValue money = player.money;
            MoneyValue sale = carried.InventoryItem.SellPriceIfPossible();
            // The market's views of this item are counted before the sale. Selling it must add
            // exactly one.
            int offered = ItemViews<MarketItemView>().Count(view => view.item == item);

            Drag(carried, marketCentre);
            Assert.Greater(sale.pence, 0);
            Assert.AreEqual(money + sale, player.money);
            Assert.IsTrue(player.suitcases[0].isEmpty);
            Assert.AreEqual(0, ItemViews<InventoryItemView>().Length);
            Assert.AreEqual(offered + 1, ItemViews<MarketItemView>().Count(view => view.item == item));
        }

        [Test]
        public void AnItemDroppedIntoTheGhostSuitcaseBuysTheSuitcase()
        {
            StartInParis();
            OpenMarket();
            MarketItemView item = ItemViews<MarketItemView>().First();
            MoneyValue money = player.money;
            // The suitcase price is read before the drop, because the money check subtracts both
            // the item price and this price.
            MoneyValue casePrice = GameData.Static.markets.PriceOfSuitcaseInMarket(player.currentCity);

            Drag(item, Slot(Suitcases(true).Single(), 0, 0, item.item));
            // The two starting suitcases plus the bought one make three. The item lands in the new
            // one at index 2, and a fresh ghost takes its place.
            Assert.AreEqual(3, player.suitcases.Count);
            Assert.AreEqual(item.item, player.suitcases[2].contents.Single().item);
            Assert.AreEqual(money - item.MarketItem.price - casePrice, player.money);
            Assert.AreEqual(3, Suitcases(false).Length);
            Assert.AreEqual(1, Suitcases(true).Length);
        }

        [Test]
        public void ADropOnAFullSuitcaseBuysNothing()
        {
            StartInParis();
            IItem filler = GameResources.Static.itemData.items.Values.First();
            // One hundred of the first known item fill the first suitcase. The market item is
            // chosen to differ from the filler so the later check cannot match it.
            player.suitcases[0].AddItem(filler, 100);
            OpenMarket();
            MarketItemView item = ItemViews<MarketItemView>().First(view => view.item != filler);
            MoneyValue money = player.money;

            Drag(item, Slot(Suitcases(false).First(), 0, 0, item.item));
            Assert.AreEqual(money, player.money);
            // No suitcase holds the dropped item, and its market view stays where it was.
            Assert.IsFalse(player.suitcases.Any(suitcase => suitcase.contents.Any(carried => carried.item == item.item)));
            Assert.IsTrue(ItemViews<MarketItemView>().Contains(item));
        }

        [Test]
        public void AnItemThisMarketDoesNotSellIsSoldAndLeavesTheScreen()
        {
            StartInParis();
            // The item is picked from all item data as one that Paris's market does not list.
            // First throws if Paris sells every item.
            IItem item = GameResources.Static.itemData.items.Values.First(candidate => player.marketForCurrentCity.items.All(sold => sold.item != candidate));
            player.suitcases[0].AddItem(item, 1);
            OpenMarket();
            InventoryItemView carried = ItemViews<InventoryItemView>().Single();
            MoneyValue money = player.money;
            MoneyValue sale = carried.InventoryItem.SellPriceIfPossible();

            Drag(carried, marketCentre);
            Assert.AreEqual(money + sale, player.money);
            Assert.IsTrue(player.suitcases[0].isEmpty);
            Assert.AreEqual(0, ItemViews<InventoryItemView>().Length);
            // Unlike a sale of a listed item, no market view appears for it afterwards.
            Assert.IsFalse(ItemViews<MarketItemView>().Any(view => view.item == item));
        }

        #endregion

        #region Info cards

        static InfoCardsView infoCards { get { return (InfoCardsView)GameViews.Static.infoCardView; } }

        static T[] Cards<T>() where T : InfoCardView
        {
            return infoCards.GetComponentsInChildren<T>();
        }

        [Test]
        public void TheCardsOfACityShowItsDeparturesAndEmbarkOpensTheDepartureView()
        {
            FlowTests.StartTrip();
            IJourneyInfo journey = JourneyLeavingNow();
            // Selecting the destination of a departing journey opens its info cards, titled with
            // that city.
            GameData.Static.game.globeController.SelectCity(journey.destinationCity);
            EngineLoop.RunFor(1f);
            Assert.IsTrue(infoCards.isShown);
            Assert.AreEqual(journey.destinationCity.displayName, infoCards.title);

            // Exactly one embark card must belong to this journey. Its button text shows the
            // luggage slots, for example "x3".
            EmbarkCardView embark = Cards<EmbarkCardView>().Single(card => card.infoCard.journey == journey);
            Assert.AreEqual("x" + journey.info.luggage.luggageSlots, embark.transform.Find("EmbarkButton/LuggageText").GetComponent<Text>().text);
            Click(embark.transform.Find("EmbarkButton"));
            Assert.IsTrue(GameViews.Static.departureView.isShown);
            Assert.AreEqual(journey, GameViews.Static.departureView.journey);
        }

        [Test]
        public void ASecondClickOnTheSelectedCityZoomsOnItThoughItsCardsShow()
        {
            FlowTests.StartTrip();
            Click("GameViews/GlobeView/UICanvas/London Text");
            Host.Program.RunLine("PassTimeToDay 2");
            EngineLoop.RunFor(1f);
            // The first click on Paris selects it and shows its cards. The second click moves the
            // globe camera's target to the Paris object.
            Click("GameViews/GlobeView/UICanvas/Paris Text");
            Assert.IsTrue(infoCards.isShown);
            Click("GameViews/GlobeView/UICanvas/Paris Text");
            Assert.AreEqual("Paris", GameData.Static.game.globeCameraControls.targetObject.name);
        }

        /// <summary>
        /// The ghost comes from the route just travelled, and its group is selected as a click on it on the globe
        /// does.
        /// </summary>
        [Test]
        public void ATapOnAGhostCardSelectsItsGhost()
        {
            FlowTests.StartTrip();
            PlayerTests.Board(PlayerTests.Journey("London", "Paris"));
            PlayerTests.RunUntil(() => player.state == PlayerState.City, 200f);
            // After the London to Paris trip, the route history holds that journey, and the ghost
            // is built from it. One GhostView must then exist on the globe.
            var ghost = new Ghost(player.routeHistory);
            GameData.Static.multiplayerData.AddGhost(ghost);
            EngineLoop.RunFor(1f);
            GameData.Static.game.globeController.selectedGhostGroup = Object.FindObjectsOfType<GhostView>().Single().ghostGroup;
            EngineLoop.RunFor(1f);
            GhostCardView card = Cards<GhostCardView>().Single();
            Assert.AreSame(ghost, card.infoCard.ghost);
            Assert.AreEqual("£" + ghost.latestMoney.pounds, card.transform.Find("MoneyText").GetComponent<Text>().text);

            // The selected group is cleared before the tap, so the tap on the card is what selects
            // the ghost.
            GameData.Static.game.globeController.selectedGhostGroup = null;
            Click(card);
            Assert.AreSame(ghost, GameData.Static.game.globeController.selectedGhost);
        }

        /// <summary>
        /// The Merchant's answer about Paris is a clue about its journey to Bombay: kept after a second start, it
        /// marks Bombay, shows as Bombay's card, and a tap on the card selects Paris. Asked about that journey next,
        /// he does not tell it again.
        /// </summary>
        [Test]
        public void AClueToldIsKeptMarksItsCitiesAndShowsAsACard()
        {
            FlowTests.StartTrip();
            PlayerTests.Board(PlayerTests.Journey("London", "Paris"));
            EngineLoop.RunFor(1f);
            StoryViewsTests.ClickIcon("converse");
            // The topic button and then the link button are clicked in turn. The dialog text
            // checked below is the reply to the link.
            Click("GameViews/ConversationView/Options/OptionsContainer/TopicButton(Clone)");
            Click("GameViews/ConversationView/Options/OptionsContainer/LinkButton(Clone)");
            Assert.AreEqual("You know as much of that journey as I do.", ((GameViews.Converse.ConversationView)GameViews.Static.converseView).characterDialogText.text);
            GameData.Static.game.Save();

            // The save comes before the restart, so the kept clue must come back from saved data.
            GameScene.Restart(2f);
            var globe = GameData.Static.game.globeController;
            Assert.AreEqual(CityState.HasClue, ((City)GameViews.Static.globeView.cityManager.GetCityWithName("Bombay")).currentState);
            globe.SelectCity(GameResources.Static.mapData.cities["Bombay"]);
            EngineLoop.RunFor(1f);
            // The clue card's text ends with the speaker's attribution.
            StringAssert.EndsWith("\" - Merchant", Cards<ClueCardView>().Single().GetComponentInChildren<Text>().text);
            Click(Cards<ClueCardView>().Single());
            Assert.AreEqual("Paris", globe.selectedCity.cityInfo.name);
        }

        #endregion

        #region Fogg

        static FoggSpeechBubbleView[] Bubbles()
        {
            // Only bubbles whose isShown flag is set are counted.
            return Object.FindObjectsOfType<FoggSpeechBubbleView>().Where(bubble => bubble.isShown).ToArray();
        }

        static FoggSpeechBubbleView Bubble()
        {
            // Single throws unless exactly one bubble is shown, so each use also checks that
            // bubbles appear one at a time.
            return Bubbles().Single();
        }

        static void Say(string text)
        {
            // The text goes into the event's payload under the key "string".
            DynamicEvent.Raise("AddFoggSpeechBubbleToQueue", new Dictionary<string, object> { { "string", text } });
        }

        [Test]
        public void FoggsBubblesQueueAndAClickAdvancesThem()
        {
            FlowTests.StartTrip();
            Say("First");
            Say("Second");
            EngineLoop.RunFor(1f);
            // Both bubbles are queued, but only the first is shown.
            Assert.AreEqual("First", Bubble().GetComponentInChildren<Text>().text);

            // A click on the bubble's object shows the next bubble in the queue. A click on the
            // last one leaves none shown.
            Click("GameViews/BottomNavView/BottomNavViewCanvas/BottomNavView/FoggPanel/BubbleAnchor/FoggSpeechBubble(Clone)");
            Assert.AreEqual("Second", Bubble().GetComponentInChildren<Text>().text);
            Click(Bubble());
            Assert.AreEqual(0, Bubbles().Length);
        }

        /// <summary>Passes days until a journey from London sails two or more days later, and selects its destination.</summary>
        static IJourneyInfo SelectJourneyToBribe()
        {
            FlowTests.StartTrip();
            // Looks for a later journey whose next sailing is more than one day away, so at least
            // two days of bribes can be offered. It moves forward a day at a time for up to seven
            // days.
            for (int day = 0; day < 7 && !player.journeysAvailableToLeaveLater.Any(journey => player.DaysUntilNextSailingOf(journey) > 1); day++)
            {
                Host.Program.RunLine("PassTimeToDay " + (GameData.Static.clock.currentTime.days + 1));
                EngineLoop.RunFor(1f);
            }
            IJourneyInfo later = player.journeysAvailableToLeaveLater.First(journey => player.DaysUntilNextSailingOf(journey) > 1);
            // Selecting the destination city is what shows Fogg's suggestion to negotiate, which
            // Negotiate checks.
            GameData.Static.game.globeController.SelectCity(later.destinationCity);
            EngineLoop.RunFor(1f);
            return later;
        }

        /// <summary>Answers Fogg's suggestion to negotiate.</summary>
        static void Negotiate()
        {
            // The bubble must show the exact suggestion text before its button is clicked.
            Assert.AreEqual(TextGen.NegotiateSuggestion(), Bubble().GetComponentInChildren<Text>().text);
            Click(Bubble().GetComponentInChildren<FoggSpeechBubbleButtonView>());
        }

        [Test]
        public void ABribeIsOfferedAndChosenForAJourney()
        {
            IJourneyInfo journey = SelectJourneyToBribe();
            int days = player.DaysUntilNextSailingOf(journey);
            // The choices are read from the model before negotiating, so their count can be
            // compared with the buttons.
            IList<Game.BribeChoice> choices = player.BribeChoicesForJourney(journey);
            Negotiate();
            FoggSpeechBubbleBribeButtonView[] buttons = Bubble().GetComponentsInChildren<FoggSpeechBubbleBribeButtonView>();
            Assert.AreEqual(choices.Count, buttons.Length);

            MoneyValue money = player.money;
            // The second choice brings the sailing two days closer. For example, 3 days to go
            // becomes 1. Its price is charged and the bubble closes.
            Click(buttons[1]);
            Assert.AreEqual(money - choices[1].price, player.money);
            Assert.AreEqual(days - 2, player.DaysUntilNextSailingOf(journey));
            Assert.AreEqual(0, Bubbles().Length);
        }

        [Test]
        public void EachBribeChoiceNamesItsPriceAndDayAndNoneIsOfferedWithoutMoneyForTheTicketToo()
        {
            IJourneyInfo journey = SelectJourneyToBribe();
            IList<Game.BribeChoice> choices = player.BribeChoicesForJourney(journey);
            Negotiate();
            FoggSpeechBubbleBribeButtonView[] buttons = Bubble().GetComponentsInChildren<FoggSpeechBubbleBribeButtonView>();
            for (int i = 0; i < choices.Count; i++)
            {
                // Button i brings the sailing i + 1 days closer, shows its price in pounds and
                // shows its departure day string.
                Assert.AreEqual(i + 1, buttons[i].days);
                Assert.AreEqual("£" + choices[i].price.pounds, buttons[i].buttonText.text);
                Assert.AreEqual(choices[i].departureDayString, buttons[i].departureText.text);
            }

            // Money is set to exactly the ticket cost, so any bribe would leave too little for the
            // ticket. Deselecting first makes the new selection rebuild the suggestion.
            Host.Program.RunLine("SetMoney " + GameData.Static.journeyData.CostOfTicketForJourney(journey).pounds);
            GameData.Static.game.globeController.DeselectCity();
            GameData.Static.game.globeController.SelectCity(journey.destinationCity);
            EngineLoop.RunFor(1f);
            Negotiate();
            // Fogg then explains the shortage and offers no bribe buttons.
            StringAssert.Contains("too little to afford the ticket", Bubble().GetComponentInChildren<Text>().text);
            Assert.AreEqual(0, Bubble().GetComponentsInChildren<FoggSpeechBubbleBribeButtonView>().Length);
        }

        #endregion

        #region Clock and question

        [Test]
        public void TheClockShowsDayTimeAndMoneyAndAClickSkipsAnHour()
        {
            FlowTests.StartTrip();
            Utils.Time time = GameData.Static.clock.currentTime;
            Assert.AreEqual("DAY " + time.days, TextAt(kClock + "DayNumberText"));
            // The trip starts at noon.
            Assert.AreEqual("12:00 PM", TextAt(kClock + "TimeText"));
            // Money is shown in pounds with group separators, for example "4,000" under an English
            // culture.
            Assert.AreEqual("£" + player.money.pounds.ToString("n0"), TextAt(kClock + "MoneyText"));

            Click(kClock + "ClockButton");
            // Two more seconds run after the click so that the skipped hour is complete. The clock
            // must then be exactly one hour later.
            EngineLoop.RunFor(2f);
            Assert.AreEqual(time + Utils.Time.ForHours(1L), GameData.Static.clock.currentTime);
            Assert.AreEqual("1:00 PM", TextAt(kClock + "TimeText"));
        }

        [Test]
        public void AFullScreenQuestionRunsTheChosenAnswerOnce()
        {
            FlowTests.StartTrip();
            // Each response's callback records its label, so the list shows how many times each
            // answer ran.
            var answers = new List<string>();
            GameViews.Static.fullScreenQuestionView.ShowWithQuestion(new QuestionData
            {
                titleText = "Restart Game?",
                contentText = "Are you sure?",
                possibleResponses = new List<PossibleResponseData>
                {
                    new PossibleResponseData("Restart", () => answers.Add("Restart")),
                    new PossibleResponseData("Cancel", () => answers.Add("Cancel"))
                }
            });
            EngineLoop.RunFor(1f);
            const string kContents = "GameViews/FullScreenQuestionView/Canvas/FullScreenQuestionView/Contents/";
            Assert.AreEqual("Restart Game?", TextAt(kContents + "TitleText"));
            // While the question is shown, its pause layer is active on the clock.
            Assert.IsTrue(GameData.Static.clock.IsLayerActive(ClockLayer.FullScreenQuestionPause));

            Click(kContents + "Restart_Response");
            Click(kContents + "Restart_Response");
            Click(kContents + "Cancel_Response");
            // Only the first Restart is recorded. The repeated click and the click on Cancel add
            // nothing.
            CollectionAssert.AreEqual(new[] { "Restart" }, answers);
        }

        #endregion
    }
}

/*
 * Tests of the player model, driven through IPlayer, through debug command lines typed into the
 * host program and through stepped engine frames. SetUp starts a fresh scene before each test, so
 * no state carries over between tests. The internal helpers (Type, RunUntil, Journey, Board) are
 * shared with the panel tests. Board does what the departure view does: it waits for the sailing
 * day, pays for the ticket and begins the journey. The tests cover buying and selling, suitcases,
 * travel and its daily health loss, debug commands, save and reload, refused purchases, and death
 * on a journey.
 */
using System;
using System.Linq;
using Game.Luggage;
using Game.Player;
using GameData;
using GameResources.MapData;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    public class PlayerTests
    {
        /// <summary>
        /// Internal so that other test classes can read the same player through this class.
        /// </summary>
        internal static IPlayer player { get { return GameData.Static.player; } }
        static IMutableClock clock { get { return GameData.Static.clock; } }
        static ICityInfo City(string name) { return GameResources.Static.mapData.cities[name]; }

        /// <summary>A new trip, past its intro.</summary>
        [SetUp]
        public void NewTrip()
        {
            GameScene.Start(6f);
        }

        internal static void Type(string line)
        {
            // RunLine reports whether the host accepted the command, so a mistyped or rejected
            // command fails the test here rather than later.
            Assert.IsTrue(Host.Program.RunLine(line));
        }

        internal static void RunUntil(Func<bool> condition, float maxSeconds)
        {
            // The loop steps one frame at a time and counts each frame's time against a budget of
            // simulated seconds, not wall time. For example, a budget of 10 with a frameTime of
            // 0.02 allows at most 500 steps. The final assertion turns a timeout into a test
            // failure.
            for (float t = 0f; t < maxSeconds && !condition(); t += EngineLoop.frameTime)
                EngineLoop.Step();
            Assert.IsTrue(condition());
        }

        internal static IJourneyInfo Journey(string from, string to)
        {
            return City(from).outboundJourneys.First(journey => journey.destinationCity.name == to);
        }

        /// <summary>Waits for the journey's next departure day, pays for the ticket and boards, as the departure view does.</summary>
        internal static void Board(IJourneyInfo journey)
        {
            // Zero means the journey leaves today, so no time is passed. Otherwise the clock is
            // moved to the sailing day and frames run until the player's day number reaches it.
            int days = player.DaysUntilNextSailingOf(journey);
            if (days > 0)
            {
                int day = player.dayNumber + days;
                Type("PassTimeToDay " + day);
                RunUntil(() => player.dayNumber == day, 10f);
            }
            // Both checks come before BeginJourney, because beginning a journey that cannot leave
            // now does nothing (see AJourneyThatDoesNotLeaveTodayCannotBeBegun).
            Assert.IsTrue(player.journeysAvailableToLeaveNow.Contains(journey));
            Assert.IsTrue(player.SpendMoney(GameData.Static.journeyData.CostOfTicketForJourney(journey)));
            player.BeginJourney(journey);
        }

        /// <summary>Teleports to a market city and buys the first item on sale into the first suitcase.</summary>
        static MarketItem BuyFirstItemIn(string cityName)
        {
            Type("TeleportTo " + cityName);
            // Only a priced item is taken, so the money checks in the tests that call this show a
            // real change. The item is placed at column 0, row 0 of the first suitcase.
            var marketItem = player.marketForCurrentCity.items.First(i => i.price > MoneyValue.zero);
            Assert.IsTrue(player.BuyItemFromMarket(marketItem.item, marketItem.price, player.suitcases[0], new SuitcasePosition(0, 0)));
            return marketItem;
        }

        [Test]
        public void ANewTripStartsInLondonWithItsMoneyAndHealth()
        {
            Assert.IsTrue(player.currentCity.isLondon);
            Assert.AreEqual(PlayerState.City, player.state);
            Assert.AreEqual(MoneyValue.ForPounds(4000), player.money);
            Assert.AreEqual(100, player.health);
            Assert.AreEqual(1, player.dayNumber);
            Assert.AreEqual(2, player.numberOfSuitcases);
            Assert.IsTrue(player.routeHistory.isEmpty);
        }

        [Test]
        public void BuyingAndSellingInAMarketChangesMoneyAndLuggage()
        {
            var before = player.money;
            var marketItem = BuyFirstItemIn("Paris");
            Assert.AreEqual("Paris", player.currentCity.name);
            Assert.AreEqual(before - marketItem.price, player.money);
            // A purchase adds the item's base quantity, not a single unit.
            Assert.AreEqual(marketItem.item.stats.baseQuantity, player.CarriedQuantityOfItem(marketItem.item));
            Assert.IsTrue(player.HaveBoughtItemInCurrentCity(marketItem.item));

            var inventoryItem = player.suitcases[0].contents[0];
            var salePrice = inventoryItem.SellPriceIfPossible();
            // Here the sale is done in two separate steps, the money gain and then the removal of
            // the item. Together they must bring the carried quantity back to zero.
            player.GainMoney(salePrice);
            player.DropInventoryItem(inventoryItem, inventoryItem.quantity);
            Assert.AreEqual(before - marketItem.price + salePrice, player.money);
            Assert.AreEqual(0, player.CarriedQuantityOfItem(marketItem.item));
        }

        [Test]
        public void BuyingASuitcase()
        {
            Type("TeleportTo Paris");
            var before = player.money;
            var suitcase = new Suitcase();
            Assert.IsTrue(player.BuyAndAddSuitcase(suitcase));
            Assert.AreEqual(3, player.numberOfSuitcases);
            Assert.AreEqual(before - GameData.Static.markets.PriceOfSuitcaseInMarket(City("Paris")), player.money);

            // Left empty, it is dropped with the other empty one when the market closes.
            player.RemoveEmptySuitcases();
            // Both the starting empty suitcase and the bought one go, leaving one.
            Assert.AreEqual(1, player.numberOfSuitcases);
        }

        [Test]
        public void TravellingPassesTheClockChangesHealthEachDayAndGrowsTheRouteHistory()
        {
            var journey = Journey("London", "Lisbon");
            var money = player.money;
            Board(journey);
            int departureDay = player.dayNumber;
            Assert.AreEqual(PlayerState.Travelling, player.state);
            Assert.AreEqual(money - GameData.Static.journeyData.CostOfTicketForJourney(journey), player.money);
            Assert.IsNull(player.currentCity);

            RunUntil(() => player.state == PlayerState.City, 400f);
            Assert.AreEqual("Lisbon", player.currentCity.name);
            // Arrival falls on the departure day plus the journey's length minus one. For example,
            // leaving on day 3 on a 5-day journey arrives on day 7.
            Assert.AreEqual(departureDay + journey.info.numberOfDays - 1, player.dayNumber);
            int healthPerDay = GameData.Static.journeyData.HealthEffectPerDayOfJourney(journey);
            Assert.Less(healthPerDay, 0);
            // The expected health is converted from ink health after the daily effect on every day
            // of the journey. For example, 6 days at -300 each gives HealthFromInkHealth(10000 -
            // 1800), that is HealthFromInkHealth(8200).
            Assert.AreEqual(player.HealthFromInkHealth(10000 + journey.info.numberOfDays * healthPerDay), player.health);
            Assert.AreEqual(1, player.routeHistory.historyItems.Count);
            Assert.AreEqual(journey, player.routeHistory.lastHistoryItem.journey);
        }

        [Test]
        public void DebugCommandsTeleportExploreAndSetHealth()
        {
            // The lowercase name is accepted, and the city still reports its own capitalised name.
            Type("TeleportTo bombay");
            Assert.AreEqual("Bombay", player.currentCity.name);
            Assert.AreEqual(PlayerState.City, player.state);

            Type("ExploreCity Paris");
            CollectionAssert.Contains(player.exploredCityNames, "Paris");
            // Exploring a city makes its outbound journeys visible worldwide, here Paris to
            // Bombay, even while the player stands in Bombay.
            Assert.IsTrue(player.visibleJourneysWorldwide.Contains(Journey("Paris", "Bombay")));

            Type("SetHealth 40");
            Assert.AreEqual(40, player.health);
            Type("RefillHealth");
            Assert.AreEqual(100, player.health);
        }

        [Test]
        public void ThePlayersStateSurvivesASaveAndLoad()
        {
            var marketItem = BuyFirstItemIn("Paris");
            Type("ExploreCity Paris");
            Type("SetHealth 55");
            var money = player.money;
            var time = clock.currentTime;
            GameData.Static.game.Save();

            // After the restart, the item is fetched again by name from the reloaded item data and
            // compared through that object.
            GameScene.Restart(2f);
            Assert.AreEqual("Paris", player.currentCity.name);
            Assert.AreEqual(money, player.money);
            Assert.AreEqual(55, player.health);
            Assert.AreEqual(time, clock.currentTime);
            var item = GameResources.Static.itemData.items[marketItem.item.name];
            Assert.AreEqual(item.stats.baseQuantity, player.CarriedQuantityOfItem(item));
            CollectionAssert.Contains(player.exploredCityNames, "Paris");
        }

        [Test]
        public void WhatThePlayerCannotAffordIsRefused()
        {
            Type("TeleportTo Paris");
            Type("SetMoney 0");
            var marketItem = player.marketForCurrentCity.items.First(i => i.price > MoneyValue.zero);
            // With no money, each of the three spends is refused, and the checks below confirm
            // that money, luggage and suitcase count are all untouched.
            Assert.IsFalse(player.BuyItemFromMarket(marketItem.item, marketItem.price, player.suitcases[0], new SuitcasePosition(0, 0)));
            Assert.IsFalse(player.BuyAndAddSuitcase(new Suitcase()));
            Assert.IsFalse(player.SpendMoney(MoneyValue.ForPounds(1)));
            Assert.AreEqual(MoneyValue.zero, player.money);
            Assert.AreEqual(0, player.CarriedQuantityOfItem(marketItem.item));
            Assert.AreEqual(2, player.numberOfSuitcases);
        }

        [Test]
        public void AnItemThatDoesNotFitIsNotBought()
        {
            var bought = BuyFirstItemIn("Paris");
            var money = player.money;
            var other = player.marketForCurrentCity.items.First(i => i.item != bought.item);
            // Column 0, row 0 of the first suitcase already holds the first purchase, so a
            // different item dropped there is refused and costs nothing.
            Assert.IsFalse(player.BuyItemFromMarket(other.item, other.price, player.suitcases[0], new SuitcasePosition(0, 0)));
            Assert.AreEqual(money, player.money);
            Assert.AreEqual(0, player.CarriedQuantityOfItem(other.item));
        }

        [Test]
        public void AJourneyThatDoesNotLeaveTodayCannotBeBegun()
        {
            // The boat train leaves before nine, and the trip begins at noon.
            var journey = Journey("London", "Paris");
            Assert.IsTrue(player.journeysAvailableToLeaveLater.Contains(journey));
            Assert.IsFalse(player.journeysAvailableToLeaveNow.Contains(journey));
            // The boat train's next sailing is one day away, so it appears in the later list and
            // not the now list.
            Assert.AreEqual(1, player.DaysUntilNextSailingOf(journey));

            // Beginning a journey that cannot leave now is ignored: the player stays in London
            // with no active journey.
            player.BeginJourney(journey);
            Assert.AreEqual(PlayerState.City, player.state);
            Assert.IsNull(player.activeJourney);
            Assert.IsTrue(player.currentCity.isLondon);
        }

        [Test]
        public void HealthReachingZeroOnAJourneyEndsTheTrip()
        {
            // At 2 health, the Lisbon journey's negative daily effect kills the player before
            // arrival.
            Type("SetHealth 2");
            Board(Journey("London", "Lisbon"));
            RunUntil(() => player.haveDied, 200f);
            Assert.AreEqual(0, player.health);
            Assert.IsTrue(player.allTravelDisabled);
            // Death leaves travel disabled and the default clock layer inactive.
            Assert.IsFalse(clock.IsLayerActive(ClockLayer.Default));

            // The journey stops where the player died.
            int day = player.dayNumber;
            EngineLoop.RunFor(20f);
            Assert.AreEqual(day, player.dayNumber);
            Assert.AreEqual(PlayerState.Travelling, player.state);
        }
    }
}

/*
 * NUnit tests that drive the game's map, route, item, clock, money, market, custom-journey and
 * clue services, mostly after GameScene.Start, and read the results back through the
 * GameResources.Static and GameData.Static accessors. Console commands go through Run, which
 * captures what they print, and tests that pass game time advance EngineLoop with RunFor or
 * RunFrames before they assert. NUnit calls GameScene.Fresh before each test. Save tests write to
 * a JToken, reparse its text and load it into a reset or new object, so only what was serialized
 * can come back. The two clock-rule tests build their own Clock and never call GameScene.Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameData;
using GameData.Journeys;
using GameResources.Items;
using GameResources.MapData;
using GameResources.MapData.RouteFinder;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using UnityEngine;
using Opencoding.CommandHandlerSystem;
using Time = Utils.Time;

namespace Tests
{
    /// <summary>The game's data and state services: the map, routes, goods, clock, money, markets, custom journeys and clues.</summary>
    public class DataTests
    {
        /// <summary>
        /// These are properties, not cached fields, so each use reads whatever the static holds at
        /// that moment, after Fresh and Start have run for the current test.
        /// </summary>
        static IMapData mapData { get { return GameResources.Static.mapData; } }
        static IMutableClock clock { get { return GameData.Static.clock; } }
        static ICityInfo City(string name) { return mapData.cities[name]; }

        /// <summary>What a typed command printed.</summary>
        static string Run(string commandLine)
        {
            // The old writer is kept so that the finally block can put it back even when the
            // command throws; otherwise every later test's console output would go into this
            // discarded StringWriter.
            TextWriter output = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                CommandHandlers.RunCommandLine(commandLine);
            }
            finally
            {
                Console.SetOut(output);
            }
            return printed.ToString();
        }

        /// <summary>
        /// NUnit runs this before every test in the class, so each test begins from GameScene.Fresh
        /// no matter which tests ran before it.
        /// </summary>
        [SetUp]
        public void Fresh()
        {
            GameScene.Fresh();
        }

        // The jobs

        [Test]
        public void TheMapLoadsAndListCitiesPrintsTheCities()
        {
            GameScene.Start();
            string printed = Run("ListCities");
            // Contains needs these eight names adjacent, in this alphabetical order and joined by
            // commas with no spaces; any other city sorted in between them would fail the test.
            StringAssert.Contains("Bombay,HongKong,Lisbon,London,NewYork,Paris,PontaDelgada,SanFrancisco", printed);
            // This ties the test to the map data: adding or removing a journey in the data breaks
            // this count.
            Assert.AreEqual(11, mapData.journeys.Count);
        }

        [Test]
        public void TheRouteFinderFindsTheRouteFromLondonToACity()
        {
            GameScene.Start();
            // The route is built from London's global finder and asked for HongKong; the expected
            // stops London, Paris, Bombay, HongKong are compared in order.
            ComputedRoute route = RouteFinder.CreateGlobalRouteFinderFromCity(City("London")).RouteTo(City("HongKong"));
            CollectionAssert.AreEqual(new[] { "London", "Paris", "Bombay", "HongKong" }, route.citiesOnRoute.Select(city => city.name));
        }

        [Test]
        public void ItemDataLoadsWithPlaceholderIcons()
        {
            GameScene.Start();
            var items = GameResources.Static.itemData.items;
            // All 10 loaded items must have a non-null icon, even those given only a placeholder.
            Assert.AreEqual(10, items.Count);
            Assert.IsTrue(items.Values.All(item => item.icon != null));
            // AreEquivalent ignores order, so the set may list pith_helmet and quinine either way
            // round, but it may hold nothing else.
            CollectionAssert.AreEquivalent(new[] { "pith_helmet", "quinine" }, GameResources.Static.itemData.itemSets["tropical_kit"].items.Select(item => item.name));
        }

        [Test]
        public void TimeCommandsMoveAndStopTheClock()
        {
            GameScene.Start();
            // SetDay is checked with no engine time passed, so it must change the day at once.
            Run("SetDay 3");
            Assert.AreEqual(3, clock.currentTime.days);

            Run("PassTimeToDay 5");
            EngineLoop.RunFor(1f);
            Assert.AreEqual(5, clock.currentTime.days);

            // Pause first, then ask for a skip: the skip must not run while the pause holds.
            Run("PauseTime");
            Run("SkipDay");
            EngineLoop.RunFor(2f);
            Assert.AreEqual(5, clock.currentTime.days);
            // The debug pause, not the later SkipDay, is the dominant layer, so the day stays 5
            // through the 2 seconds.
            Assert.AreEqual(ClockLayer.DebugPause, clock.currentDominantLayer);

            Run("ResumeTime");
            EngineLoop.RunFor(2f);
            // The SkipDay issued during the pause is still pending and runs once the pause is
            // lifted, taking the day from 5 to 6.
            Assert.AreEqual(6, clock.currentTime.days);

            // A copy of the time before the skip; the test then expects its hours plus one after a
            // second of engine time.
            Time beforeSkip = clock.currentTime;
            Run("SkipHour");
            EngineLoop.RunFor(1f);
            Assert.AreEqual(beforeSkip.hours + 1, clock.currentTime.hours);
        }

        [Test]
        public void MoneyCommandsSetTheCash()
        {
            GameScene.Start();
            Run("SetMoney 50");
            // SetMoney sets the available cash to exactly £50; RefillMoney then brings the
            // player's money from that 50 up to £4000.
            Assert.AreEqual(MoneyValue.ForPounds(50), GameData.Static.money.GetCurrentAvailableCash());
            Run("RefillMoney");
            Assert.AreEqual(MoneyValue.ForPounds(4000), GameData.Static.player.money);
        }

        [Test]
        public void MarketPricesDifferByCityAndBySeed()
        {
            GameScene.Start();
            IItem tea = GameResources.Static.itemData.items["tea"];
            // London and cities without a market are left out; only the remaining market cities
            // are compared.
            var marketCities = mapData.cities.Values.Where(city => city.hasMarket && !city.isLondon).ToList();
            // ToList fixes the prices now, before the seed changes; a lazy query would be run
            // again at the final assertion and compare the new prices with themselves.
            var firstPrices = marketCities.Select(city => GameData.Static.markets.SalePriceOfItemInCity(tea, city)).ToList();
            // At least two different tea prices among these cities show that the price depends on
            // the city.
            Assert.Greater(firstPrices.Distinct().Count(), 1);

            Run("UseFixedGameSeedIndex 5");
            // Writing 0 to seedIndex, as a load does, must not undo the command: the fixed index 5
            // still has to read back.
            GameData.Static.random.seedIndex = 0;   // as loading a game sets it
            Assert.AreEqual(5, GameData.Static.random.seedIndex);
            var laterPrices = marketCities.Select(city => GameData.Static.markets.SalePriceOfItemInCity(tea, city)).ToList();
            // AreNotEqual passes when at least one city's price differs in order, showing that the
            // seed feeds the prices.
            CollectionAssert.AreNotEqual(firstPrices, laterPrices);
        }

        [Test]
        public void ADivertedJourneyIsMadeAndSaved()
        {
            GameScene.Start();
            IJourneyInfo journey = mapData.journeys["paris_bombay"];
            var timing = new JourneyWithTimeScale(journey, Time.ForDays(2), Time.ForDays(16));
            JourneyWithTimeScale diverted = timing.CreateDivertedJourneyTo(City("HongKong"), journey.surfaceDistance / 2, null);
            ICustomJourneyManagerMutable customJourneys = GameData.Static.game.customJourneys;
            customJourneys.AddCustomJourney(diverted.journey);
            // Kept from before the save so that it can be compared with the loaded copy.
            float distance = diverted.journey.surfaceDistance;

            // Save and load go through the manager's ICustomSave hook. The token is reparsed from
            // its text, so the load sees only what was written to JSON and not live objects still
            // held in the token.
            JToken saved = new JObject();
            ((Utils.Save.ICustomSave)customJourneys).OnSaveOrLoad(ref saved, Utils.Save.Operation.Save);
            customJourneys.Reset();
            // Reset must empty the manager; otherwise Single() below could find the original
            // journey instead of the loaded one, or throw on two.
            Assert.AreEqual(0, customJourneys.customJourneysMutable.Count);
            JToken loaded = JToken.Parse(saved.ToString());
            ((Utils.Save.ICustomSave)customJourneys).OnSaveOrLoad(ref loaded, Utils.Save.Operation.Load);

            // Single() also checks that the load added exactly one journey.
            IJourneyInfo restored = customJourneys.customJourneysMutable.Keys.Single();
            Assert.AreEqual("Custom Paris diverted to HongKong", restored.name);
            Assert.AreEqual(City("HongKong"), restored.destinationCity);
            // The tolerance of 1e-5 allows for a small difference in the distance after it passes
            // through JSON.
            Assert.AreEqual(distance, restored.surfaceDistance, 1e-5f);
            // One point along the path is compared as well as the length, so the loaded journey
            // must keep the same route geometry.
            Assert.AreEqual(diverted.journey.GetCoordinatesAtDistance(distance * 0.75f), restored.GetCoordinatesAtDistance(distance * 0.75f));
        }

        [Test]
        public void AClueAboutACityIsGeneratedAndReadBackAfterASave()
        {
            GameScene.Start();
            // Built from parameters, the clue must be generated at once and name the given speaker
            // as its source.
            var content = new InsertClueFromGenericLocal(new Dictionary<string, object> { { "speakerName", "Passepartout" } });
            Assert.IsNotNull(content.generatedClue);
            Assert.AreEqual("Passepartout", content.generatedClue.sourcePersonName);

            // Rebuilt from the reparsed text of tokenOfData, it must give back the same text and
            // city, without generating a new clue.
            var restored = new InsertClueFromGenericLocal(JToken.Parse(content.tokenOfData.ToString()));
            Assert.AreEqual(content.generatedText, restored.generatedText);
            Assert.AreEqual(content.generatedClue.city, restored.generatedClue.city);
        }

        // The rules

        [Test]
        public void TheRouteFinderTakesTheFastestRouteAndFindsNoneToAnUnreachableCity()
        {
            GameScene.Start();
            // Each callback reports specific information for every journey and no waiting for any
            // sailing, so the route depends only on journey lengths from day 1.
            var known = new RouteFinder.InitData
            {
                startCity = City("London"),
                endCity = City("Bombay"),
                startDayNumber = 1,
                isSpecificInformationAvailableForJourneyCallback = journey => true,
                daysUntilNextSailingAboardStartJourneyCallback = journey => 0,
                daysUntilNextSailingAfterCallback = (time, journey) => 0,
            };
            ComputedRoute fastest = new RouteFinder(known).bestRoute;
            CollectionAssert.AreEqual(new[] { "london_paris", "paris_bombay_airship" }, fastest.journeys.Select(journey => journey.name));
            // With no waiting, London to Paris and then the Paris–Bombay airship arrives on day 8.
            Assert.AreEqual(8, fastest.arrivalDayNumber);

            // Both paris_bombay and paris_bombay_airship start with this prefix, so both are
            // hidden; for this test that leaves Bombay with no route from London.
            known.visibleJourneys = mapData.journeys.Values.Where(journey => !journey.name.StartsWith("paris_bombay")).ToList();
            var finder = new RouteFinder(known);
            // An unreachable destination gives a null bestRoute rather than an exception, while
            // Paris still gets a route.
            Assert.IsNull(finder.bestRoute);
            Assert.IsNotNull(finder.RouteTo(City("Paris")));
        }

        [Test]
        public void TheLowestActiveLayerDrivesTheClockAndLeftoverTimeCarriesOn()
        {
            // A Clock on its own GameObject, not the game's clock, so no scene setup is needed.
            var standalone = new GameObject("Clock").AddComponent<Clock>();
            standalone.PassTimeAtSpeed(1f, ClockLayer.Default);
            standalone.PauseTime(ClockLayer.DebugPause);
            EngineLoop.RunFor(1f);
            // Although the Default layer runs at speed 1, the DebugPause added after it holds the
            // time at zero for the whole second.
            Assert.AreEqual(Time.zero, standalone.currentTime);
            Assert.AreEqual(ClockLayer.DebugPause, standalone.currentDominantLayer);

            // An ExternalPause also sets the engine's Time.timeScale to 0, and cancelling it puts
            // the timescale back to 1.
            standalone.PauseTime(ClockLayer.ExternalPause);
            Assert.AreEqual(0f, UnityEngine.Time.timeScale);
            Assert.IsTrue(standalone.CancelTimeCommandForLayer(ClockLayer.ExternalPause));
            Assert.AreEqual(1f, UnityEngine.Time.timeScale);
            Assert.IsTrue(standalone.CancelTimeCommandForLayer(ClockLayer.DebugPause));
            // A cancel returns true only when the layer had a command, so a second cancel of
            // DebugPause returns false.
            Assert.IsFalse(standalone.CancelTimeCommandForLayer(ClockLayer.DebugPause));

            // An hour at 0.01 real seconds, then the rest of the frame at one game hour a real second.
            standalone.PassTimeForPeriod(Time.ForHours(1), 0.01f, ClockLayer.ClockTapSkip);
            EngineLoop.RunFrames(1);
            // For example, with a 0.1 s frame the hour takes 0.01 s and the remaining 0.09 s add
            // 0.09 hours, so hoursFloat is 1.09. The ClockTapSkip layer also ends once its hour
            // has passed.
            double leftoverHours = EngineLoop.frameTime - 0.01;
            Assert.AreEqual(1 + leftoverHours, standalone.currentTime.hoursFloat, 0.001);
            Assert.IsFalse(standalone.IsLayerActive(ClockLayer.ClockTapSkip));
        }

        [Test]
        public void TheClockIsSavedAndLoadedWithItsCommands()
        {
            // The clock is set up with a current time, a pending skip to day 9 at speed 0.5 and a
            // pause over it, then saved.
            var clock = Host.SceneBuilder.NewInactive("Clock").AddComponent<Clock>();
            clock.currentTime = Time.ForDays(4) + Time.ForHours(7);
            clock.PassTimeUntilGameTime(Time.ForDays(9), 0.5f, ClockLayer.ClockTapSkip);
            clock.PauseTime(ClockLayer.DebugPause);
            JToken saved = new JObject();
            clock.OnSaveOrLoad(ref saved, Utils.Save.Operation.Save);

            var loadedClock = Host.SceneBuilder.NewInactive("Clock").AddComponent<Clock>();
            // Reparsed from text and loaded into a second Clock, so every value checked below must
            // have been written to the JSON.
            JToken loaded = JToken.Parse(saved.ToString());
            loadedClock.OnSaveOrLoad(ref loaded, Utils.Save.Operation.Load);
            Assert.AreEqual(Time.ForDays(4) + Time.ForHours(7), loadedClock.currentTime);
            // The pause must still dominate after loading, and the skip underneath it must keep
            // both its target day and its speed.
            Assert.AreEqual(ClockLayer.DebugPause, loadedClock.currentDominantLayer);
            Assert.AreEqual(Time.ForDays(9), loadedClock.LayerCompletionTime(ClockLayer.ClockTapSkip));
            Assert.AreEqual(0.5f, loadedClock.SpeedOnLayer(ClockLayer.ClockTapSkip));
        }

        [Test]
        public void WeekdaysCountFromTheFirstDay()
        {
            GameScene.Start();
            IGameData gameData = GameData.Static.gameData;
            // Day 7 is Monday and day 8 is Tuesday, so a seven-day week puts day 1 on a Tuesday
            // (Monday minus six days); firstDayWeekday must agree.
            Assert.AreEqual(GameData.Constants.firstDayWeekday, gameData.DayOfWeekFromDayNumber(1));
            Assert.AreEqual(GameData.Constants.Weekday.Monday, gameData.DayOfWeekFromDayNumber(7));
            Assert.AreEqual(GameData.Constants.Weekday.Tuesday, gameData.DayOfWeekFromDayNumber(8));
            // At the start, the player's weekday must be the first day's weekday.
            Assert.AreEqual(GameData.Constants.firstDayWeekday, GameData.Static.player.dayOfWeek);
        }

        [Test]
        public void MarketsStockWhatFitsAndPriceOnlyWhatTheyStock()
        {
            GameScene.Start();
            IMarkets markets = GameData.Static.markets;
            // Only cities that have a market and are not London are checked against the stocking
            // limits.
            foreach (var pair in markets.marketsByCity.Where(pair => pair.Key.hasMarket && !pair.Key.isLondon))
            {
                ICityInfo city = pair.Key;
                // Stocked item sizes sum to at most 10; the city name is the failure message, so a
                // failing run names the city.
                Assert.LessOrEqual(pair.Value.Sum(item => item.stats.size), 10, city.name);
                Assert.LessOrEqual(pair.Value.Count(item => item.type == ItemType.Precious), 1, city.name);
                Assert.LessOrEqual(pair.Value.Count(item => item.type == ItemType.Timetable), 1, city.name);
                // Every stocked item must be buyable on that city's continent.
                Assert.IsTrue(pair.Value.All(item => item.CanBePurchasedInContinent(city.continent)), city.name);
                // Any item a city does not stock must have a price of £-1 there.
                foreach (IItem item in GameResources.Static.itemData.items.Values.Where(item => !pair.Value.Contains(item)))
                    Assert.AreEqual(MoneyValue.ForPounds(-1), markets.MarketPriceOfItemInCity(item, city, false), item.name + " in " + city.name);
            }
            // PontaDelgada gets an entry in marketsByCity but stocks nothing.
            Assert.IsEmpty(markets.marketsByCity[City("PontaDelgada")]);
            IItem timetable = GameResources.Static.itemData.items["timetable"];
            CollectionAssert.Contains(markets.marketsByCity[City("London")], timetable);
            // London stocks the timetable and sells it at zero.
            Assert.AreEqual(MoneyValue.zero, markets.MarketPriceOfItemInCity(timetable, City("London"), false));
        }
    }
}

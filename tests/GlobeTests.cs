// Tests of the globe's views: cities, journeys, the cloud menu, the camera buttons, ghosts and incidents.
using System.Linq;
using Game.Player;
using GameData;
using GameData.Multiplayer;
using GameData.Multiplayer.Parse;
using GameResources.MapData;
using GameViews.Globe;
using GameViews.Globe.Impl;
using NUnit.Framework;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Time = Utils.Time;

namespace Tests
{
    /// <summary>
    /// A new game is built before each test by the SetUp method. Helpers find views by their paths
    /// in the scene and click them as the host does.
    /// </summary>
    public class GlobeTests
    {
        const string kIcons = "GameViews/CloudView/IconsCanvas/Icons/";
        /// <summary>
        /// Path prefixes for the cloud menu's icons and the camera buttons. Icon or button names
        /// are appended to them.
        /// </summary>
        const string kCameraButtons = "GameViews/CameraControlsView/CameraControlsViewCanvas/CameraControlsView/CameraControlsPanelContainer/CameraControlsPanel/";

        static IPlayer player { get { return GameData.Static.player; } }
        static IMutableClock clock { get { return GameData.Static.clock; } }
        static Game.IGame game { get { return GameData.Static.game; } }
        static IGlobeView globeView { get { return GameViews.Static.globeView; } }
        /// <summary>
        /// Cast to the scene's City type, for its currentState and gameObject.
        /// </summary>
        static City City(string name) { return (City)globeView.cityManager.GetCityWithName(name); }

        [SetUp]
        public void NewTrip()
        {
            // Each test starts a new game with six seconds of frames.
            GameScene.Start(6f);
        }

        /// <summary>In the city at that hour of the first day, the camera on the player, as the menu needs.</summary>
        static void InCityAt(string cityName, long hour)
        {
            PlayerTests.Type("TeleportTo " + cityName);
            // The clock is set directly: for example, hour 12 gives day 1 at 12:00, whatever time
            // it was before.
            clock.currentTime = Time.ForDays(1L) + Time.ForHours(hour);
            // The menu needs the camera on the player's city, so the camera is focused and half a
            // second is run for it to settle.
            game.globeControls.FocusOnPlayer();
            EngineLoop.RunFor(0.5f);
        }

        static string[] MenuIcons()
        {
            var icons = GameObject.Find("GameViews/CloudView/IconsCanvas/Icons");
            // Names of active icons only, in their order under the parent. If the icon container
            // doesn't exist, the list is empty.
            return icons == null ? new string[0] : icons.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
        }

        static string Subtitle(string icon)
        {
            return GameObject.Find(kIcons + icon + "/SubtitleText").GetComponent<Text>().text;
        }


        static void Click(string path)
        {
            // The path is the assert's message, so a missing object is named in the failure. The
            // Step that follows lets the click take effect.
            Assert.IsNotNull(GameObject.Find(path), path);
            Host.Program.Click(path);
            EngineLoop.Step();
        }

        #region Jobs

        [Test]
        public void EachCityAppearsWithItsLabelAndState()
        {
            var cities = GameResources.Static.mapData.cities.Values.ToList();
            // One city on the globe for each city in the map data.
            Assert.AreEqual(cities.Count, globeView.cityManager.cities.Count);
            foreach (ICityInfo cityInfo in cities)
            {
                var label = GameObject.Find("GameViews/GlobeView/UICanvas/" + cityInfo.name + " Text/NameText");
                Assert.AreEqual(cityInfo.displayName.ToUpper(), label.GetComponent<Text>().text);
                // Only London, the start, is the current location; every other city is Normal.
                Assert.AreEqual(cityInfo.isLondon ? CityState.CurrentLocation : CityState.Normal, City(cityInfo.name).currentState);
            }
        }

        [Test]
        public void TheJourneysFromTheCurrentCityShowWithTheirCost()
        {
            // The mouse over Paris shows the route there at once.
            IJourneyInfo toParis = player.CurrentAvailableJourneyFor(City("Paris").cityInfo);
            // Only a mouse move over Paris, with no button, for two frames.
            Input.SimulateMouse(Camera.main.WorldToScreenPoint(City("Paris").GetGameObject().transform.position), 0, false);
            EngineLoop.RunFrames(2);
            Assert.IsTrue(globeView.journeyManager.mutableJourneys[toParis].isPartOfProjectedJourney);

            // Selecting Paris reveals all of London's outbound journeys.
            game.globeController.SelectCity(City("Paris").cityInfo);
            EngineLoop.RunFor(0.5f);

            foreach (IJourneyInfo journey in City("London").cityInfo.outboundJourneys)
            {
                IJourneyMutable line = globeView.journeyManager.mutableJourneys[journey];
                Assert.IsTrue(line.isAvailable);
                // Every line shows its whole surface distance, within 1e-4.
                Assert.AreEqual(journey.surfaceDistance, line.discoveredDistance, 1e-4);
            }
            var cost = GameObject.Find("GameViews/GlobeView/UICanvas/SelectedJourneyCostIcon/CostText");
            // The cost is "£" followed by the ticket's pounds, as the journey data prices it.
            Assert.AreEqual("£" + GameData.Static.journeyData.CostOfTicketForJourney(toParis).pounds, cost.GetComponent<Text>().text);
        }

        [Test]
        public void ATeleportDropsTheRouteHoveredInTheCityLeft()
        {
            // London's label is clicked in London first, then the player leaves by teleporting.
            Click("GameViews/GlobeView/UICanvas/London Text");
            InCityAt("Paris", 12L);
            Click(kIcons + "plan");
            string log = OverviewAndSettingsTests.Output(() =>
            {
                // Pressing the old city's label after the teleport must log no exception.
                Host.Program.RunLine("press GameViews/GlobeView/UICanvas/London Text");
                EngineLoop.RunFor(0.5f);
            });
            StringAssert.DoesNotContain("Exception", log);
        }

        [Test]
        public void TheCloudMenuOverTheCurrentCityOffersItsChoicesAndAClickDoesWhatItNames()
        {
            InCityAt("Paris", 12L);
            // In a city at noon the menu shows these four icons in this order.
            CollectionAssert.AreEqual(new[] { "market", "bank", "explore", "plan" }, MenuIcons());

            Click(kIcons + "market");
            Assert.IsTrue(GameViews.Static.marketAndLuggageView.isShown);
        }

        [Test]
        public void TheCameraButtonsZoomAndFocusOnThePlayer()
        {
            game.gameController.ShowCameraControls();
            // The camera controls are shown and given a second before their buttons are clicked.
            EngineLoop.RunFor(1f);

            Click(kCameraButtons + "Focus On Player Button");
            Assert.AreEqual(City("London").gameObject, game.globeCameraControls.targetObject);

            Click(kCameraButtons + "Zoom Out Button");
            // Zooming out frees the camera from its target at once, before any time runs.
            Assert.IsNull(game.globeCameraControls.targetObject);
            EngineLoop.RunFor(2f);
            float zoomedOut = game.globeCameraControls.distanceFromSurface;

            Click(kCameraButtons + "Zoom In Button");
            EngineLoop.RunFor(2f);
            // After zooming in, the distance must be under 60% of the zoomed-out distance.
            Assert.Less(game.globeCameraControls.distanceFromSurface, zoomedOut * 0.6f);
        }

        /// <summary>An incident of a playthrough, as the game would record it.</summary>
        class Incident : IIncident
        {
            public Incident(string text)
            {
                this.text = text;
                // The Parse object carries the incident's text, its coordinates as a string, its
                // clock time in minutes (day 1 plus 10 hours) and its transport type.
                parseObject = ParseObject.Create("Incident");
                parseObject["text"] = text;
                parseObject["coordinates"] = "{0.55, 0.3}";
                parseObject["clockTime"] = (int)(Time.ForDays(1L) + Time.ForHours(10L)).minutes;
                parseObject["transportType"] = transportType;
            }

            public string text { get; private set; }
            public Vector2 coordinates { get { return new Vector2(0.55f, 0.3f); } }
            public Time clockTime { get { return Time.zero; } }
            public string transportType { get { return "EuropeanTrain"; } }
            public MoneyValue money { get { return MoneyValue.zero; } }
            public int health { get { return 100; } }
            public int dayAdjustedForDateLine { get { return 1; } }
            public ParseObject parseObject { get; private set; }
        }

        [Test]
        public void GhostsAndIncidentsFromTheFeedAppearAndAClickOnAGhostSelectsItsGroup()
        {
            // Another player on this device goes to Paris, with an incident on the way.
            var multiplayerData = GameData.Static.multiplayerData;
            // Parse calls run on worker threads, so WaitFor spends real time, up to 20 seconds.
            GameScene.WaitFor(() => multiplayerData.isLoggedIn);
            PlayerTests.Board(PlayerTests.Journey("London", "Paris"));
            // The journey runs until arrival, giving up after 200 seconds.
            PlayerTests.RunUntil(() => player.state == PlayerState.City, 200f);
            GameScene.WaitFor(() => multiplayerData.currentPlaythroughId != null);
            new SaveUploader().UploadIncident(new Incident("Fogg won at whist."));
            // Waits until the incident can be queried from the server.
            GameScene.WaitFor(() => ParseObject.GetQuery("Incident").FindAsync().Result.Any());
            // Kept to recognise this player's ghost after the restart.
            string otherPlaythroughId = multiplayerData.currentPlaythroughId;

            // A new player, on a new trip, sees them while the other is on the train.
            Utils.UserData.RemoveEntry("Multiplayer/Parse/user_credentials.json");
            // Removing the credentials, the playthrough id and the saves, then logging out, makes
            // the restart a new user on a new trip.
            Utils.UserData.RemoveEntry("Multiplayer/Parse/currentplaythroughid");
            PlayerTests.Type("RemoveUserDataEntriesMatching ^Saves/");
            ParseUser.LogOut();
            GameScene.Restart(6f);
            // The clock is moved to day 2 at 15:00.
            clock.currentTime = Time.ForDays(2L) + Time.ForHours(15L);
            GameScene.WaitFor(() => GameData.Static.multiplayerData.ghosts.Any(ghost => ghost.parsePlaythroughId == otherPlaythroughId));

            // An incident view is created in the globe's UI canvas, then one frame fills its text.
            PlayerTests.RunUntil(() => GameObject.Find("GameViews/GlobeView/UICanvas/GlobeIncidentView(Clone)") != null, 30f);
            EngineLoop.Step();
            var incident = GameObject.Find("GameViews/GlobeView/UICanvas/GlobeIncidentView(Clone)/IncidentText");
            Assert.AreEqual("Fogg won at whist.", incident.GetComponent<Text>().text);

            PlayerTests.RunUntil(() => GameObject.Find("GameViews/GlobeView/UICanvas/GhostView(Clone)") != null, 5f);
            // A second for the ghost view to take its place before it is clicked.
            EngineLoop.RunFor(1f);
            var ghostView = GameObject.Find("GameViews/GlobeView/UICanvas/GhostView(Clone)").GetComponent<GhostView>();
            Click("GameViews/GlobeView/UICanvas/GhostView(Clone)/Button");
            // Clicking a ghost selects its whole group, and that group's selected ghost is the
            // other player's.
            Assert.AreSame(ghostView.ghostGroup, game.globeController.selectedGhostGroup);
            Assert.AreEqual(otherPlaythroughId, game.globeController.selectedGhost.parsePlaythroughId);
        }

        #endregion

        #region Rules

        [Test]
        public void TheMenuOffersWhatTheCityTimeAndJourneyAllow()
        {
            // The first day in London: pack and begin; planning waits for the first market visit.
            game.globeControls.FocusOnPlayer();
            EngineLoop.RunFor(0.5f);
            CollectionAssert.AreEqual(new[] { "pack", "bank", "begin", "plan" }, MenuIcons());
            // The plan icon is present but not clickable.
            Assert.IsFalse(GameObject.Find(kIcons + "plan").GetComponent<Button>().interactable);

            // Before dawn the market is shut, and the bank is too; in the evening a hotel is offered instead of exploring.
            InCityAt("Paris", 5L);
            Assert.AreEqual("(Opens 7am)", Subtitle("market"));
            // At 5am the market shows its opening hour and is not clickable.
            Assert.IsFalse(GameObject.Find(kIcons + "market").GetComponent<Button>().interactable);
            Assert.AreEqual("(Opens 11am)", Subtitle("bank"));
            InCityAt("Paris", 18L);
            // At 6pm hotel replaces explore in the third place.
            CollectionAssert.AreEqual(new[] { "market", "bank", "hotel", "plan" }, MenuIcons());

            // No menu unless the camera is on the player's city.
            game.globeCameraControls.CancelAutomaticMovement();
            EngineLoop.RunFor(0.5f);
            // Once the camera stops following the player, the menu is empty.
            CollectionAssert.IsEmpty(MenuIcons());

            // On a journey, following the player: wait for the newspaper from the second day, and Fogg.
            PlayerTests.Type("TeleportTo London");
            PlayerTests.Board(PlayerTests.Journey("London", "Paris"));
            game.globeControls.FocusOnPlayer();
            EngineLoop.RunFor(0.5f);
            // Converse comes and goes with the day, so it is left out here and checked against
            // canConverseToday below.
            CollectionAssert.AreEqual(new[] { "wait", "fogg" }, MenuIcons().Where(i => i != "converse"));
            Assert.AreEqual(player.canConverseToday, MenuIcons().Contains("converse"));
        }

        [Test]
        public void AClockTapRebuildsTheMenuOnceItsHourHasPassed()
        {
            // At 6am the market is shut, opening at 7.
            InCityAt("Paris", 6L);
            Assert.IsFalse(GameObject.Find(kIcons + "market").GetComponent<Button>().interactable);
            PlayerTests.Type("key Space");
            // A tap on Space passes to 7am, and the market becomes clickable.
            EngineLoop.RunFor(1f);
            Assert.IsTrue(GameObject.Find(kIcons + "market").GetComponent<Button>().interactable);
        }

        [Test]
        public void TheCityChoicesPassTheTimeTheyName()
        {
            InCityAt("Paris", 12L);
            Click(kIcons + "bank");
            PlayerTests.RunUntil(() => !clock.IsLayerActive(ClockLayer.ClockTapSkip), 5f);
            // The bank takes one hour: 12:00 becomes 13:00.
            Assert.AreEqual(Time.ForDays(1L) + Time.ForHours(13L), clock.currentTime);

            Click(kIcons + "explore");
            PlayerTests.RunUntil(() => !clock.IsLayerActive(ClockLayer.ClockTapSkip), 5f);
            // Exploring takes two hours: 13:00 becomes 15:00.
            Assert.AreEqual(Time.ForDays(1L) + Time.ForHours(15L), clock.currentTime);
            Assert.IsTrue(player.exploredCityNames.Contains("Paris"));
            EngineLoop.Step();
            CollectionAssert.Contains(MenuIcons(), "hotel");

            Click(kIcons + "hotel");
            PlayerTests.RunUntil(() => !clock.IsLayerActive(ClockLayer.ClockTapSkip), 10f);
            // The hotel passes the night to the player's morning time on day 2.
            Assert.AreEqual(Time.ForDays(2L) + Game.Player.Constants.kPlayerMorningTime, clock.currentTime);
            Assert.IsTrue(player.usedAHotel);
        }

        [Test]
        public void TheBankWiresFundsThatArePaidInAndOwedOnceTheyHaveCome()
        {
            InCityAt("Paris", 12L);
            Click(kIcons + "bank");
            PlayerTests.RunUntil(() => !clock.IsLayerActive(ClockLayer.ClockTapSkip), 5f);
            // A wire takes three days, and the bank can't be used meanwhile.
            Assert.AreEqual("(Wait 3 days)", Subtitle("bank"));
            Assert.IsFalse(GameObject.Find(kIcons + "bank").GetComponent<Button>().interactable);

            clock.currentTime = Time.ForDays(4L) + Time.ForHours(11L);
            // Day 4 at 11:00 plus one skipped hour lets the funds become ready.
            player.TrySkipHour();
            PlayerTests.RunUntil(() => Subtitle("bank") == "(Funds are ready)", 5f);
            MoneyValue money = player.money;
            Click(kIcons + "bank");
            Assert.AreEqual(money + MoneyValue.ForPounds(1000L), player.money);
            // The bank pays 1000 pounds and adds the same amount to the debt counter.
            Assert.AreEqual(1000, player.ValueOfInkCounter("debt"));
            Assert.IsFalse(player.bankFundsReady);
        }

        [Test]
        public void WithNoMoneyLeftBeggingGivesALittle()
        {
            PlayerTests.Type("SetMoney 0");
            InCityAt("Paris", 12L);
            Click(kIcons + "beg");
            // Begging from nothing gives 5 pounds.
            Assert.AreEqual(MoneyValue.ForPounds(5L), player.money);
            // An incident of the player's, with the story's words for it.
            Assert.AreEqual("I begged in the street for a few pounds.", player.historyOfIncidents.Single().text);
        }

        [Test]
        public void PlanningHighlightsTheDestinationsAndDepartingOpensTheDeparture()
        {
            InCityAt("Paris", 20L);
            Click(kIcons + "plan");
            EngineLoop.Step();
            Assert.AreEqual(CityState.CurrentLocation, City("Paris").currentState);
            Assert.AreEqual(CityState.AvailableDestination, City("Bombay").currentState);
            Assert.AreEqual(CityState.Normal, City("London").currentState);
            // Planning frees the camera: it has no target.
            Assert.IsNull(game.globeCameraControls.targetObject);

            IJourneyInfo toBombay = PlayerTests.Journey("Paris", "Bombay");
            // Set to one hour before the ship's departure on its next sailing day.
            clock.currentTime = Time.ForDays(1L + player.DaysUntilNextSailingOf(toBombay)) + toBombay.info.departureTime - Time.ForHours(1L);
            EngineLoop.Step();
            game.globeControls.FocusOnPlayer();
            EngineLoop.RunFor(0.5f);
            // The camera is focused again so the menu shows, and depart opens the departure view
            // for a journey that can leave now.
            Click(kIcons + "depart");
            EngineLoop.RunFor(1f);
            Assert.IsTrue(GameViews.Static.departureView.isShown);
            Assert.IsTrue(player.journeysAvailableToLeaveNow.Contains(GameViews.Static.departureView.journey));
        }

        [Test]
        public void WaitingShowsTheNewspaperThenHurriesTheJourneyToItsNextPart()
        {
            PlayerTests.Board(PlayerTests.Journey("London", "Paris"));
            var journey = player.activeJourney;
            game.globeControls.FocusOnPlayer();
            EngineLoop.Step();
            // The target is the next story chunk's time, or the arrival time when no chunk is
            // pending (maxValue).
            Time until = journey.timeOfNextStoryChunk != Time.maxValue ? journey.timeOfNextStoryChunk : journey.arrivalTime;
            // At the journey's own pace, half an hour takes a second.
            Assert.IsTrue(until - clock.currentTime > Time.ForMinutes(30L));

            // FastStory is typed before waiting.
            PlayerTests.Type("FastStory");
            Click(kIcons + "wait");
            EngineLoop.Step();
            StringAssert.StartsWith("I bought a newspaper. The headline read: PARIS ", GameViews.Static.storyView.currentText);
            Click("GameViews/StoryView/Contents/Continue(Clone)");
            // After Continue, the clock must reach the target within half a second.
            PlayerTests.RunUntil(() => clock.currentTime >= until, 0.5f);
        }

        #endregion
    }
}

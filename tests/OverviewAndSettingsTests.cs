// Tests of the overview and its share link, the settings (clock pause, restart and exit, graphics, kept settings,
// analytics opt-out), the credits and screenshots, clicked as the player would.
using System;
using System.Collections.Generic;
using System.IO;
using Game;
using GameViews.Settings;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    public class OverviewAndSettingsTests
    {
        /// <summary>
        /// Shortcut to the running game; reread on every use so that it follows restarts.
        /// </summary>
        static IGame game { get { return GameData.Static.game; } }

        /// <summary>
        /// The settings use the ExternalPause layer, which is distinct from the PlayerPause layer
        /// the overview uses.
        /// </summary>
        static bool paused { get { return GameData.Static.clock.IsLayerActive(GameData.ClockLayer.ExternalPause); } }

        /// <summary>
        /// Every click is followed by half a second of frames, so views it opens are in place
        /// before the next lookup.
        /// </summary>
        static void Click(string path)
        {
            Host.Program.Click(path);
            EngineLoop.RunFor(0.5f);
        }

        /// <summary>
        /// Throws if no object matches the path, which fails the test at that point.
        /// </summary>
        static string TextAt(string path)
        {
            return GameObject.Find(path).GetComponent<Text>().text;
        }

        static void OpenSettingsSubview()
        {
            Click("GameViews/SettingsView/SettingsCog");
            Click("SettingsView/SettingsButton");
        }

        /// <summary>Runs the action and gives what was written to the console meanwhile.</summary>
        internal static string Output(Action action)
        {
            var output = new StringWriter();
            TextWriter previous = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally, so a throwing action does not leave later console output
                // captured.
                Console.SetOut(previous);
            }
            return output.ToString();
        }

        [TearDown]
        public void RestoreScreen()
        {
            // Graphics tests change the screen; resetting to 1280x720 windowed with vsync off
            // gives every test the same starting point, which UnappliedGraphicsChangesAreDiscarded
            // relies on.
            Screen.SetResolution(1280, 720, false);
            QualitySettings.vSyncCount = 0;
        }

        [Test]
        public void TheOverviewShowsTheTripsStatisticsAndCloses()
        {
            FlowTests.StartTrip();
            Click("GameViews/OverviewView/OverviewButton");

            Assert.IsTrue(GameViews.Static.overviewView.isShown);
            Assert.AreEqual("AROUND THE WORLD IN", TextAt("Header/Around the world in"));
            // On the first day the header reads "1 DAY".
            Assert.AreEqual("1 DAY", TextAt("Header/In X Days"));
            Assert.AreEqual("VISITED 1 OF " + GameData.Static.cities.visibleCities.Count + " CITIES", TextAt("Stats/OverviewStatistic(Clone)/Text"));
            Assert.IsTrue(GameData.Static.clock.IsLayerActive(GameData.ClockLayer.PlayerPause));
            EngineLoop.RunFor(3f);   // the statistics move on by themselves while the clock is paused
            // The statistics rotate even though the clock is paused.
            Assert.AreNotEqual("VISITED 1 OF " + GameData.Static.cities.visibleCities.Count + " CITIES", TextAt("Stats/OverviewStatistic(Clone)/Text"));

            Click("OverviewViewView/CancelButton");
            Assert.IsFalse(GameViews.Static.overviewView.isShown);
            Assert.IsFalse(GameData.Static.clock.IsLayerActive(GameData.ClockLayer.PlayerPause));
        }

        [Test]
        public void TheOverviewPlaysTheTripsIncidentsOnTheGlobe()
        {
            // A trunk lost at Dover on the way to Paris; then far away, as notes keep clear of the player.
            FlowTests.StartTrip();
            // The journey below is taken with a session in place.
            GameScene.WaitFor(() => GameData.Static.multiplayerData.isLoggedIn);
            PlayerTests.Board(PlayerTests.Journey("London", "Paris"));
            PlayerTests.RunUntil(() => game.player.state == Game.Player.PlayerState.City, 200f);
            Host.Program.RunLine("TeleportTo HongKong");
            Click("GameViews/OverviewView/OverviewButton");

            PlayerTests.RunUntil(() => GameObject.Find("GameViews/GlobeView/UICanvas/GlobeIncidentView(Clone)") != null, 10f);
            // One more frame before its text is read.
            EngineLoop.Step();
            Assert.AreEqual("At Dover a porter dropped one of our trunks into the harbour.", TextAt("GlobeIncidentView(Clone)/IncidentText"));
        }

        [Test]
        public void InShareModeTheShareLinkOfTheUploadedTripOpens()
        {
            FlowTests.StartTrip();
            FlowTests.TravelTo("Paris");
            // A second of frames gives the upload time to set the playthrough id.
            EngineLoop.RunFor(1f);
            string id = game.currentPlaythroughId;
            Assert.IsNotNull(id);

            Click("GameViews/OverviewView/OverviewButton");
            Click("OverviewViewView/ShareButton");
            // Opening the link is only seen as an OpenURL line on the console, so the click's
            // output is captured.
            string log = Output(() => Click("Contents/Okay_Response"));
            StringAssert.Contains("OpenURL: http://www.journeys.example/", log);
            // The link carries the uploaded playthrough id and a playerName parameter.
            StringAssert.Contains("/journeys/?id=" + id + "&playerName=", log);
        }

        [Test]
        public void TheCogOpensTheSettingsWhichPauseTheClock()
        {
            FlowTests.StartTrip();
            Click("GameViews/SettingsView/SettingsCog");
            Assert.IsTrue(GameViews.Static.settingsView.isShown);
            Assert.IsTrue(paused);

            Click("SettingsView/CloseButton");
            Assert.IsFalse(GameViews.Static.settingsView.isShown);
            Assert.IsFalse(paused);
        }

        [Test]
        public void TheBackKeyClosesTheSettingsSubviewThenTheSettings()
        {
            FlowTests.StartTrip();
            OpenSettingsSubview();
            // The first Escape closes only the subview and leaves the settings open; the second
            // closes the settings.
            Host.Program.RunLine("key Escape");
            EngineLoop.RunFor(1f);
            Assert.IsTrue(GameViews.Static.settingsView.isShown);
            Assert.IsFalse(((SettingsView)GameViews.Static.settingsView).settingsSubview.isShown);

            Host.Program.RunLine("key Escape");
            EngineLoop.RunFor(1f);
            Assert.IsFalse(GameViews.Static.settingsView.isShown);
        }

        [Test]
        public void RestartAndExitAskFirstThenAct()
        {
            FlowTests.StartTrip();
            Click("GameViews/SettingsView/SettingsCog");
            Click("SettingsView/RestartButton");
            Assert.IsTrue(GameViews.Static.fullScreenQuestionView.isShown);
            // Cancel leaves the running trip alone, so the prologue has not started.
            Click("Contents/Cancel_Response");
            Assert.IsFalse(game.prologueActive);

            Click("SettingsView/RestartButton");
            Click("Contents/Restart_Response");
            EngineLoop.RunFor(2f);
            Assert.IsTrue(game.prologueActive);

            // Waits out the intro before the settings are opened again.
            EngineLoop.RunFor(game.gameController.introTime + 3f);
            Click("GameViews/SettingsView/SettingsCog");
            Click("SettingsView/ExitButton");
            // Exit only asks at first; the quit request comes with Yes.
            Assert.IsFalse(EngineLoop.quitRequested);
            Click("Contents/Yes_Response");
            EngineLoop.RunFor(1f);
            Assert.IsTrue(EngineLoop.quitRequested);
        }

        [Test]
        public void AppliedGraphicsSettingsTakeEffectAndTheVSyncIsKept()
        {
            FlowTests.StartTrip();
            OpenSettingsSubview();
            Click("FullScreen/Toggle");
            // One step right from the current 1280x720 selects 1366x768, and one step on VSync
            // sets a count of 1.
            Click("Resolution/RightArrowButton");
            Click("VSync/RightArrowButton");
            Click("Contents/ApplyButton");

            Assert.IsTrue(Screen.fullScreen);
            Assert.AreEqual(1366, Screen.width);
            Assert.AreEqual(1, QualitySettings.vSyncCount);
            StringAssert.Contains("(CURRENT)", TextAt("Resolution/Text"));

            // Forcing vsync off before a restart shows the kept setting is applied again on start.
            QualitySettings.vSyncCount = 0;
            GameScene.Restart();
            Assert.AreEqual(1, QualitySettings.vSyncCount);
        }

        [Test]
        public void ZoomScrollVolumeAndTextSpeedAreKeptAndAppliedOnTheNextStart()
        {
            FlowTests.StartTrip();
            OpenSettingsSubview();
            Click("InvertCameraZoom/Toggle");
            GameObject.Find("ScrollSensitivity/Slider").GetComponent<Slider>().value = 2.5f;
            Host.Program.RunLine("press Volume/Slider");
            Assert.AreEqual(0.5f, game.gameAudio.settingsVolumeSlider);
            Host.Program.RunLine("release Resolution/LeftArrowButton");
            GameObject.Find("TextSpeed/Slider").GetComponent<Slider>().value = 2f;
            Assert.IsTrue(game.globeCameraControls.invertCameraZoom);

            GameScene.Restart();
            Assert.IsTrue(game.globeCameraControls.invertCameraZoom);
            Assert.AreEqual(0f, game.gameAudio.settingsVolumeSlider);
            OpenSettingsSubview();
            // The scroll sensitivity is stored in PlayerPrefs and shown with one decimal.
            Assert.AreEqual(2.5f, PlayerPrefs.GetFloat("Mouse Scroll Sensitivity"));
            Assert.AreEqual("2.5", TextAt("ScrollSensitivity/ValueText"));
            Assert.AreEqual(0f, GameObject.Find("Volume/Slider").GetComponent<Slider>().value);
            Assert.AreEqual(2f, GameObject.Find("TextSpeed/Slider").GetComponent<Slider>().value);
        }

        [Test]
        public void TheCreditsScrollAndClose()
        {
            FlowTests.StartTrip();
            Click("GameViews/SettingsView/SettingsCog");
            Click("SettingsView/CreditsButton");
            var scrollRect = GameObject.Find("CreditsView/ScrollView").GetComponent<ScrollRect>();
            // A vertical normalized position of 1 is the top of a ScrollRect; five seconds later
            // it must be below 0.95.
            Assert.AreEqual(1f, scrollRect.verticalNormalizedPosition, 0.01f);

            EngineLoop.RunFor(5f);
            Assert.Less(scrollRect.verticalNormalizedPosition, 0.95f);
            Click("CreditsView/CloseButton");
            Assert.IsFalse(GameViews.Static.creditsView.isShown);
        }

        [Test]
        public void F2OrTheButtonSavesTheScreenshotAsAPng()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            // HOME points to a fresh temporary folder, so screenshots go to its Desktop and are
            // easy to find; the finally block restores it.
            string testHome = Path.Combine(Path.GetTempPath(), "home-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", testHome);
            try
            {
                FlowTests.StartTrip();
                Input.SimulateKeyPress(KeyCode.F2);
                EngineLoop.RunFor(1f);
                Click("ScreenshotView/CloseButton");
                Click("GameViews/ScreenshotView/ScreenshotButton");

                // The screenshots are expected in the one folder under Desktop: F2 saves the first
                // and the button the second, and the path text names the latest.
                string folder = Directory.GetDirectories(Path.Combine(testHome, "Desktop"))[0];
                CollectionAssert.AreEquivalent(new[] { "game_postcard_1.png", "game_postcard_2.png" },
                    Array.ConvertAll(Directory.GetFiles(folder), Path.GetFileName));
                byte[] png = File.ReadAllBytes(Path.Combine(folder, "game_postcard_1.png"));
                CollectionAssert.AreEqual(new byte[] { 137, 80, 78, 71 }, new ArraySegment<byte>(png, 0, 4));
                Assert.AreEqual("Saved to " + Path.Combine(folder, "game_postcard_2.png"), TextAt("ScreenshotView/PathText"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
            }
        }

        [Test]
        public void TheAnalyticsOptOutIsKept()
        {
            string log = Output(() =>
            {
                // The whole run, the restart included, is captured.
                FlowTests.StartTrip();
                OpenSettingsSubview();
                Click("Analytics/Toggle");
                GameScene.Restart();
            });
            Assert.IsFalse(GoogleAnalyticsHelper.analyticsEnabled);
            // Splitting on the message gives one more part than there are matches, so 1 means the
            // startup screen was reported only by the first start, before the opt-out.
            Assert.AreEqual(1, log.Split("Analytics: screen \"Game Startup\"").Length - 1);
        }

        [Test]
        public void UnappliedGraphicsChangesAreDiscarded()
        {
            FlowTests.StartTrip();
            OpenSettingsSubview();
            Click("FullScreen/Toggle");
            Click("Resolution/RightArrowButton");
            // The changes are pending only: the label shows the chosen resolution before Apply.
            Assert.AreEqual("RESOLUTION\n1366x768", TextAt("Resolution/Text"));

            Click("SettingsSubview/CloseButton");
            Click("SettingsView/SettingsButton");
            Assert.IsFalse(GameObject.Find("FullScreen/Toggle").GetComponent<Toggle>().isOn);
            // Closing without Apply discards them: the selection returns to the current
            // resolution, Apply is disabled and the screen is unchanged.
            Assert.AreEqual("RESOLUTION\n1280x720 (CURRENT)", TextAt("Resolution/Text"));
            Assert.IsFalse(GameObject.Find("Contents/ApplyButton").GetComponent<Button>().interactable);
            Assert.IsFalse(Screen.fullScreen);
            Assert.AreEqual(1280, Screen.width);
        }

        [Test]
        public void AfterACompletedTripTheOverviewShowsItsStatistics()
        {
            FlowTests.StartTrip();
            FlowTests.TravelTo("Lisbon");
            // The story's debt is set to 1000, which the expected balance below subtracts.
            PlayerTests.Type("SetStoryVariable debt 1000");
            FlowTests.TravelTo("London");
            EngineLoop.RunFor(2f);
            var player = game.player;

            Assert.IsTrue(GameViews.Static.overviewView.isShown);
            // Unity turns a null GameObject into false: a completed trip shows the overview with
            // Continue but no Cancel.
            Assert.IsFalse(GameObject.Find("OverviewViewView/CancelButton"));
            Assert.IsTrue(GameObject.Find("OverviewViewView/ContinueButton"));
            Assert.AreEqual(player.dayNumberAdjustedForDateLine + " DAYS", TextAt("Header/In X Days"));
            // The trip is over, so nothing is counting.
            Assert.AreEqual(string.Empty, TextAt("Header/And counting"));

            var statistics = new List<string>();
            // Each click moves to the next statistic; twelve clicks collect twelve texts, enough
            // to meet the four checked below.
            for (int i = 0; i < 12; i++)
            {
                statistics.Add(TextAt("Stats/OverviewStatistic(Clone)/Text"));
                Click("Stats/OverviewStatistic(Clone)");
            }
            float miles = Mathf.Round(GlobeMaths.SurfaceDistanceInMiles(player.routeHistory.surfaceDistance));
            CollectionAssert.Contains(statistics, "VISITED 2 OF " + GameData.Static.cities.visibleCities.Count + " CITIES");
            CollectionAssert.Contains(statistics, "TRAVELLED " + miles + " MILES");
            CollectionAssert.Contains(statistics, "TOTAL AMOUNT SPENT: " + player.amountSpentOnTrip.ToStringWithCommas());
            // The expected balance is the player's money less the 1000 debt and fixed amounts,
            // printed with N0 grouping and a trailing space; money of 5000 gives 5000 - 1000 -
            // 4000 + 20000 = 20000.
            CollectionAssert.Contains(statistics, string.Format("FINISHING BALANCE: £{0:N0} ", player.money.pounds - 1000 - 4000 + 20000));

            // The incident the story reported on the way is on the trail that the overview plays on the globe.
            Assert.AreEqual("In the Bay of Biscay we saw a whale.", player.historyOfIncidents[0].text);
            Assert.IsTrue(GameViews.Static.globeView.showLocalPlayerIncidentBreadcrumbTrail);

            Click("OverviewViewView/ContinueButton");
            EngineLoop.RunFor(2f);
            Assert.IsTrue(game.prologueActive);
            // Continue starts a new trip, so the prologue is active again and the incident history
            // is emptied.
            Assert.IsEmpty(game.player.historyOfIncidents);
        }
    }
}

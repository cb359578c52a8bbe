// Tests of the debug console's commands, typed as on Host's standard input, and of the debug views and tools.
using System;
using System.IO;
using System.Linq;
using Game;
using GameData;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Each test here starts with FlowTests.StartTrip, which builds a new scene over an empty
    /// temporary data folder, so saves, store stats and user data entries written by one test are
    /// not seen by the next.
    /// </summary>
    public class DebugTests
    {
        /// <summary>
        /// Read fresh on every use: Reload, RevertToPreviousSave and the restart commands replace
        /// the game object, and the tests check this with AreNotSame, so a cached reference would
        /// still point at the old game.
        /// </summary>
        static IGame game { get { return GameData.Static.game; } }

        /// <summary>
        /// Counts only entries named Saves/Save, then digits, then .bson: for example
        /// "Saves/Save12.bson" counts, but "Test/b" or "Saves/Save.bson" do not.
        /// </summary>
        static int saveCount { get { return Utils.UserData.EntriesMatching(@"^Saves/Save[0-9]+\.bson$").Length; } }

        /// <summary>Runs a typed line and two frames (a reload builds the scene at the end of the first); returns what was printed.</summary>
        static string Run(string line)
        {
            var output = new StringWriter();
            TextWriter previous = Console.Out;
            // Output is captured only while the command and its frames run. The finally block puts
            // the previous writer back even when a command throws, so later tests and NUnit still
            // print to the real console.
            Console.SetOut(output);
            try
            {
                Host.Program.RunLine(line);
                EngineLoop.RunFrames(2);
            }
            finally
            {
                Console.SetOut(previous);
            }
            // Holds everything printed by the command and by both frames, which the tests search
            // with StringAssert.Contains.
            return output.ToString();
        }

        [Test]
        public void SaveRevertReloadRestartAndResetCommands()
        {
            FlowTests.StartTrip();
            // Starting a trip has already written one save, so this second save brings the count
            // to 2.
            Run("SaveGame");
            Assert.AreEqual(2, saveCount);

            IGame before = game;
            // Reverting drops the newest save (2 becomes 1) and loads a new game from the
            // remaining one. That save was made after the intro, so the prologue is not active.
            Run("RevertToPreviousSave");
            Assert.AreEqual(1, saveCount);
            Assert.AreNotSame(before, game);
            Assert.IsFalse(game.prologueActive);

            Run("TeleportTo Paris");
            Run("SaveGame");
            before = game;
            // The save just made holds Paris, so the reloaded game must start there.
            Run("Reload");
            Assert.AreNotSame(before, game);
            Assert.AreEqual("Paris", game.player.currentCity.name);

            // With index 3 fixed, RestartGame begins a new trip in London with the prologue and
            // seed index 3.
            Run("UseFixedGameSeedIndex 3");
            Run("RestartGame");
            Assert.IsTrue(game.prologueActive);
            Assert.IsTrue(game.player.currentCity.isLondon);
            Assert.AreEqual(3, GameData.Static.random.seedIndex);
            // After index -1 is given, the next restart below gets index 4, one past the 3 used
            // before.
            Run("UseFixedGameSeedIndex -1");

            Run("RestartGameSkipIntro");
            Assert.IsFalse(game.prologueActive);
            Assert.AreEqual(4, GameData.Static.random.seedIndex);
            // The settings view shows the seed string of the current playthrough after a fixed
            // heading and a newline.
            Assert.AreEqual("This playthrough's seed:\n" + GameData.Static.random.currentSeedString,
                ((GameViews.Settings.SettingsView)GameViews.Static.settingsView).seedStringText.text);

            // A reset wipes every save and brings the seed index back to 0, unlike the restarts
            // above.
            Run("ResetGame");
            Assert.IsTrue(game.prologueActive);
            Assert.AreEqual(0, GameData.Static.random.seedIndex);
            Assert.AreEqual(0, saveCount);

            // Reverting the only save leaves none, and the reload still runs.
            Run("SaveGame");
            before = game;
            // Here the only save is reverted: no save is left, yet a new game object is still
            // built.
            Run("RevertToPreviousSave");
            Assert.AreEqual(0, saveCount);
            Assert.AreNotSame(before, game);
        }

        [Test]
        public void CityCommands()
        {
            FlowTests.StartTrip();
            // Cities are printed in alphabetical order, separated by commas with no spaces.
            StringAssert.Contains("CitiesList: Bombay,HongKong,Lisbon,London,NewYork,Paris,PontaDelgada,SanFrancisco", Run("ListCities"));

            // The lower-case "paris" still reaches the city named "Paris".
            Run("TeleportTo paris");
            Assert.AreEqual("Paris", game.player.currentCity.name);
            // Teleporting marks the game so that it no longer uploads to multiplayer.
            Assert.IsTrue(game.areMultiplayerUploadsDisabled);

            Run("ExploreCity Lisbon");
            CollectionAssert.Contains(game.player.exploredCityNames, "Lisbon");
            // Exploring a city other than the current one adds it to the explored list, but does
            // not set storyContentSeenForExplore. Exploring the current city does.
            Assert.IsFalse(game.player.storyContentSeenForExplore);

            Run("ExploreCurrentCity");
            CollectionAssert.Contains(game.player.exploredCityNames, "Paris");
            Assert.IsTrue(game.player.storyContentSeenForExplore);

            Run("ExploreAllCities");
            CollectionAssert.IsSubsetOf(new[] { "Bombay", "NewYork", "SanFrancisco" }, game.player.exploredCityNames);
            // Besides exploring, every journey visible worldwide must already be revealed on the
            // globe.
            CollectionAssert.IsSubsetOf(game.player.visibleJourneysWorldwide, game.globeController.journeyRevealController.journeysAlreadyRevealed);
        }

        [Test]
        public void TimeCommands()
        {
            FlowTests.StartTrip();
            // Taken once, because none of these commands rebuilds the game, so the clock object
            // stays the same.
            IMutableClock clock = GameData.Static.clock;

            Run("PauseTime");
            Assert.IsTrue(clock.IsLayerActive(ClockLayer.DebugPause));
            Run("ResumeTime");
            Assert.IsFalse(clock.IsLayerActive(ClockLayer.DebugPause));

            // SetDay takes effect at once. The skip commands below need engine time to run.
            Run("SetDay 5");
            Assert.AreEqual(5, clock.currentTime.days);

            Run("SkipDay");
            // Two seconds of engine time are enough for the skip to move day 5 to day 6.
            EngineLoop.RunFor(2f);
            Assert.AreEqual(6, clock.currentTime.days);

            Run("PassTimeToDay 9");
            EngineLoop.RunFor(1f);
            Assert.AreEqual(9, clock.currentTime.days);

            // Measured just before the skip, so the check holds at any hour: for example, hour 220
            // must become 221.
            long hour = clock.currentTime.hours;
            Run("SkipHour");
            EngineLoop.RunFor(2f);
            Assert.AreEqual(hour + 1, clock.currentTime.hours);
        }

        [Test]
        public void MoneyAndHealthCommands()
        {
            FlowTests.StartTrip();
            Run("SetMoney 50");
            Assert.AreEqual(50, (int)game.player.money.pounds);
            // Setting money leaves multiplayer uploads enabled, while setting health below
            // disables them.
            Assert.IsFalse(game.areMultiplayerUploadsDisabled);
            Run("RefillMoney");
            // A refill gives 4000 pounds, not the 50 set above.
            Assert.AreEqual(4000, (int)game.player.money.pounds);

            Run("SetHealth 40");
            Assert.AreEqual(40, game.player.health);
            Assert.IsTrue(game.areMultiplayerUploadsDisabled);
            Run("RefillHealth");
            Assert.AreEqual(100, game.player.health);
        }

        [Test]
        public void StoryVariableCommands()
        {
            FlowTests.StartTrip();
            Run("SetStoryVariable debt 3");
            // The reply names the value's stored type. A variable set with "3" comes back as
            // Int32.
            StringAssert.Contains("Story Variable debt has value (Int32): 3", Run("GetStoryVariable debt"));
            Assert.IsTrue(game.areMultiplayerUploadsDisabled);

            // A value that can't be parsed into the variable's type is reported, not stored.
            StringAssert.Contains("Could not convert string (lots)", Run("SetStoryVariable debt lots"));
            // Without a name, the command prints its usage line.
            StringAssert.Contains("Usage: GetStoryVariable", Run("GetStoryVariable"));
        }

        [Test]
        public void StoreCommands()
        {
            FlowTests.StartTrip();
            Run("GiveStoreAchievement completed_trip");
            StringAssert.Contains("User has achievement completed_trip", Run("HasStoreAchievement completed_trip"));
            Run("ClearStoreAchievement completed_trip");
            // Clearing one achievement turns the same query's answer to the negative message.
            StringAssert.Contains("User does not have achievement completed_trip", Run("HasStoreAchievement completed_trip"));

            Run("SetStoreStatInt num_trips_completed 5");
            StringAssert.Contains("User stat num_trips_completed value is 5", Run("GetStoreStatInt num_trips_completed"));
            Run("SetStoreStatFloat distance 2.5");
            StringAssert.Contains("User stat distance value is 2.5", Run("GetStoreStatFloat distance"));

            Run("ClearStoreStatsAndAchievements");
            // Clearing everything resets the integer stat set to 5 above back to 0.
            StringAssert.Contains("User stat num_trips_completed value is 0", Run("GetStoreStatInt num_trips_completed"));
            // A non-numeric value for an integer stat is refused with a printed message.
            StringAssert.Contains("Invalid argument", Run("SetStoreStatInt num_trips_completed many"));
        }

        [Test]
        public void UserDataCommands()
        {
            FlowTests.StartTrip();
            Utils.UserData.WriteInt("Test/a", 1);
            // Two entries: one to remove by exact name, and one that must survive both removals.
            Utils.UserData.WriteInt("Test/b", 2);

            // Only the entry with this exact name is removed.
            Run("RemoveUserDataEntry Test/a");
            Assert.IsFalse(Utils.UserData.Exists("Test/a"));
            Assert.IsTrue(Utils.UserData.Exists("Test/b"));

            // The argument is a regular expression. "^Saves/" removes every save written so far,
            // but leaves "Test/b".
            Run("RemoveUserDataEntriesMatching ^Saves/");
            Assert.AreEqual(0, saveCount);
            Assert.IsTrue(Utils.UserData.Exists("Test/b"));
        }

        [Test]
        public void TheGlobeGradientCommand()
        {
            FlowTests.StartTrip();
            Run("SetGlobeGradient cool");
            // The named gradient is stored under the "CustomExternal" usage of the globe's
            // gradient map.
            Assert.AreEqual("cool", GameViews.Static.globeView.gradientMap.GradientNameForUsage("CustomExternal"));
        }

        [Test]
        public void DebugViewsShowTheirTextAndHide()
        {
            FlowTests.StartTrip();
            Run("ShowDebugView Clock");
            // GUI.drawnLabels holds the labels drawn during the frames Run stepped, so this checks
            // what the view drew.
            Assert.IsTrue(GUI.drawnLabels.Any(label => label.StartsWith("Clock Info") && label.Contains("Current Dominant Layer")));

            Run("ShowDebugView list");
            Assert.IsTrue(GUI.drawnLabels.Any(label => label.StartsWith("Available View Names") && label.Contains("Clock, List")));
            // Showing the list view replaces the clock view, so at most one debug view is drawn at
            // a time. The list's own names are given in title case even though "list" was typed.
            Assert.IsFalse(GUI.drawnLabels.Any(label => label.StartsWith("Clock Info")));

            Run("HideDebugView");
            Assert.IsFalse(GUI.drawnLabels.Any(label => label.StartsWith("Available View Names")));
        }

        [Test]
        public void TheFPSCounterToggles()
        {
            FlowTests.StartTrip();
            Run("ToggleFPS");
            // A second of frames gives the counter a non-zero reading, which the second assert
            // requires.
            EngineLoop.RunFor(1f);
            Assert.IsNotNull(Camera.main.GetComponent<FPSCounter>());
            Assert.IsTrue(GUI.drawnLabels.Any(label => label.StartsWith("FPS: ") && label != "FPS: 0.0"));

            Run("ToggleFPS");
            // A second toggle removes the component from the main camera.
            Assert.IsNull(Camera.main.GetComponent<FPSCounter>());
        }

        [Test]
        public void TheTestersCycleTheirPlacements()
        {
            FlowTests.StartTrip();
            // Single also asserts that the scene holds exactly one CharacterTester.
            var characterTester = UnityEngine.Object.FindObjectsOfType<CharacterTester>().Single();
            characterTester.GetNextCharacter();
            var first = characterTester.characterData;
            characterTester.GetNextCharacter();
            Assert.AreNotEqual(first, characterTester.characterData);
            // The character's offset is applied as the anchored position of the tester's child
            // image.
            Assert.AreEqual(characterTester.characterData.offset, characterTester.GetComponentInChildren<UnityEngine.UI.Image>().rectTransform.anchoredPosition);
            characterTester.GetPreviousCharacter();
            // Next, then previous, returns to the same character data.
            Assert.AreEqual(first, characterTester.characterData);

            var landmarkTester = UnityEngine.Object.FindObjectsOfType<LandmarkTester>().Single();
            Assert.AreEqual("London", landmarkTester.landmarkData.name);
            landmarkTester.GetNextLandmark();
            // Landmarks start at London, and the next one is NewYork.
            Assert.AreEqual("NewYork", landmarkTester.landmarkData.name);
            Assert.AreEqual(landmarkTester.landmarkData, landmarkTester.GetComponentInChildren<GameViews.Globe.Impl.CityLandmarkImage>().imagePlacementInfo);

            var transportTester = UnityEngine.Object.FindObjectsOfType<TransportTester>().Single();
            transportTester.GetNextTransport();
            // Two steps from the start reach EuropeanTrain. Its scale is applied to the transport
            // image's local x scale.
            transportTester.GetNextTransport();
            var image = transportTester.GetComponentInChildren<GameViews.Cloud.TransportImage>()._transportImage;
            Assert.AreEqual(transportTester.transportData.scale, image.transform.localScale.x);
            Assert.AreEqual("EuropeanTrain", transportTester.transportData.name);
        }
    }
}

// Tests of the game's flow: starting, loading and saving trips, the globe's selection and camera, and a trip's end.
using System.Linq;
using Game;
using Game.Player;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// The static helpers StartTrip and TravelTo are also used by DebugTests and other test classes
    /// to reach a running trip.
    /// </summary>
    public class FlowTests
    {
        static IGame game { get { return GameData.Static.game; } }

        /// <summary>
        /// Names of save entries only: Saves/Save, digits, .bson.
        /// </summary>
        static string[] saves { get { return Utils.UserData.EntriesMatching(@"^Saves/Save[0-9]+\.bson$"); } }

        /// <summary>Starts the game in a fresh data folder and waits until the new trip has begun after its intro.</summary>
        internal static void StartTrip()
        {
            GameScene.Start();
            // The intro's length plus three seconds, so the trip has begun and its first save is
            // written before the caller goes on.
            EngineLoop.RunFor(game.gameController.introTime + 3f);
        }

        static void PassDay()
        {
            // Passes time to midnight of the next day, e.g. from day 4 to day 5. One second of
            // frames lets the clock get there.
            Host.Program.RunLine("PassTimeToDay " + (GameData.Static.clock.currentTime.days + 1));
            EngineLoop.RunFor(1f);
        }

        /// <summary>Takes the first journey to the city that leaves on one of the next days, and travels to its end.</summary>
        internal static void TravelTo(string cityName)
        {
            IPlayer player = game.player;
            // Waits at most 14 days for a departure to the city. Once boarded, the player's state
            // leaves City and the loop ends without passing a further day.
            for (int day = 0; day < 14 && player.state == PlayerState.City; day++)
            {
                // Only journeys that can leave right now are checked; otherwise a day is passed
                // and the list is checked again.
                var journey = player.journeysAvailableToLeaveNow.FirstOrDefault(j => j.destinationCity.name == cityName);
                if (journey != null)
                    player.BeginJourney(journey);
                else
                    PassDay();
            }
            // currentCity is null while on a journey, so days pass (at most 60) until arrival. If
            // no journey was boarded, this loop does nothing, and the assert below fails unless
            // the player was already there.
            for (int day = 0; day < 60 && player.currentCity == null; day++)
                PassDay();
            Assert.AreEqual(cityName, player.currentCity.name);
        }

        [Test]
        public void ANewGameShowsTheIntroOnTheSpinningGlobeThenBeginsInLondon()
        {
            GameScene.Start();
            Assert.IsTrue(game.prologueActive);
            Assert.IsTrue(GameViews.Static.introView.isShown);
            Assert.AreEqual(GlobeCameraControls.Mode.PrologueSpin, game.globeCameraControls.mode);
            Assert.IsTrue(game.player.currentCity.isLondon);

            // The same wait as StartTrip: after it the prologue is over, the cloud menu is shown
            // and the camera is free.
            EngineLoop.RunFor(game.gameController.introTime + 3f);
            Assert.IsFalse(game.prologueActive);
            Assert.IsFalse(GameViews.Static.introView.isShown);
            Assert.IsTrue(GameViews.Static.cloudView.isShown);
            Assert.AreEqual(GlobeCameraControls.Mode.Free, game.globeCameraControls.mode);
            Vector3 london = GlobeMaths.CoordinatesToWorld(game.player.coordinates);
            Vector3 camera = GameViews.Static.globeView.transform.InverseTransformPoint(Camera.main.transform.position);
            // The camera's position, taken in the globe's local space, must lie within 5 degrees
            // of London's direction from the centre.
            Assert.Less(Vector3.Angle(london, camera), 5f);
            // The trip's first save has been written.
            Assert.AreEqual(1, saves.Length);
        }

        [Test]
        public void TheLatestSaveIsLoadedOnTheNextStart()
        {
            StartTrip();
            Host.Program.RunLine("TeleportTo Paris");
            Host.Program.RunLine("SaveGame");

            // Restart keeps the data folder, so the newest save is loaded. Its flag that disables
            // uploads comes back with it, and the camera starts zoomed on the player.
            GameScene.Restart();
            Assert.IsFalse(game.prologueActive);
            Assert.AreEqual("Paris", game.player.currentCity.name);
            Assert.IsTrue(game.areMultiplayerUploadsDisabled);
            Assert.AreEqual(GlobeCameraControls.Mode.Zoomed, game.globeCameraControls.mode);
        }

        [Test]
        public void ThePlayersChangesAreSavedAutomatically()
        {
            StartTrip();
            TravelTo("Paris");
            // Travel writes saves of its own, more than the start's save plus one.
            Assert.Greater(saves.Length, 2);

            GameScene.Restart();
            Assert.AreEqual("Paris", game.player.currentCity.name);
        }

        [Test]
        public void AClickOnACitySelectsItAndShowsTheRouteToIt()
        {
            StartTrip();
            GameObject paris = GameViews.Static.globeView.cityManager.GetCityWithName("Paris").GetGameObject();
            Vector2 position = Camera.main.WorldToScreenPoint(paris.transform.position);

            // A press for one frame, then a release and two frames: a full click at Paris's screen
            // point.
            Input.SimulateMouse(position, 0, true);
            EngineLoop.Step();
            Input.SimulateMouse(position, 0, false);
            EngineLoop.RunFrames(2);

            Assert.AreEqual("Paris", game.globeController.selectedCity.cityInfo.name);
            // Selecting the city also routes the player there; the best route's last journey ends
            // in Paris.
            Assert.AreEqual("Paris", game.player.routeFinder.bestRoute.journeys.Last().destinationCity.name);
        }

        [Test]
        public void TheCameraFocusesOnThePlayerAndZooms()
        {
            StartTrip();
            var controls = (GameViews.CameraControls.CameraControlsView)GameViews.Static.cameraControlsView;
            GlobeCameraControls camera = game.globeCameraControls;

            controls.FocusOnPlayer();
            EngineLoop.RunFor(3f);
            Assert.AreEqual(GlobeCameraControls.Mode.Zoomed, camera.mode);
            Assert.AreEqual(GameViews.Static.globeView.cityManager.GetCityWithName("London").GetGameObject(), camera.targetObject);
            // Focusing zooms in to the zoomed distance, within 0.01.
            Assert.AreEqual(camera.zoomedDistance, camera.distanceFromSurface, 0.01f);

            controls.ZoomOutPressed();
            controls.ZoomOutReleased();
            EngineLoop.RunFor(3f);
            Assert.AreEqual(GlobeCameraControls.Mode.Free, camera.mode);
            // One press and release of zoom out frees the camera and doubles the distance.
            Assert.AreEqual(2f * camera.zoomedDistance, camera.distanceFromSurface, 0.01f);

            Input.SimulateMouse(new Vector2(Screen.width / 2, Screen.height / 2), 0, false);
            Host.Program.RunLine("wheel 1");
            EngineLoop.RunFor(3f);
            // One wheel step scales the distance by 2 to the power of minus the scroll
            // sensitivity. For example, a sensitivity of 1 halves 2 × zoomedDistance back to
            // zoomedDistance.
            Assert.AreEqual(2f * camera.zoomedDistance * Mathf.Pow(2f, -GameViews.Settings.PlayerPrefsReader.scrollSensitivity), camera.distanceFromSurface, 0.01f);
        }

        [Test]
        public void ATripBackToLondonCountsTheCompletionUpdatesTheStoreAndShowsTheOverview()
        {
            StartTrip();
            // Lisbon, then London, makes a round trip back to the start.
            TravelTo("Lisbon");
            TravelTo("London");
            EngineLoop.RunFor(2f);

            Assert.AreEqual(1, game.numberOfCompletions);
            // The completion count is also written to user data under its own key.
            Assert.AreEqual(1, Utils.UserData.ReadInt("Game/numberOfCompletions", 0));
            int trips;
            Assert.IsTrue(game.store.GetStat("num_trips_completed", out trips));
            Assert.AreEqual(1, trips);
            Assert.IsTrue(game.store.GetStat("min_number_of_days_for_trip", out int days));
            // The trip's length in days is recorded as the minimum stat.
            Assert.AreEqual(game.player.dayNumber, days);
            Assert.IsTrue(game.store.GetAchievement("completed_trip"));
            Assert.IsTrue(game.epilogueActive);
            Assert.IsTrue(GameViews.Static.overviewView.isShown);

            // The save made on arrival loads back in London, where the menu's RETURN opens the overview.
            GameScene.Restart(3f);
            // The menu is reached through its path under the cloud view, clicked as the host does.
            Host.Program.Click("GameViews/CloudView/IconsCanvas/Icons/return");
            EngineLoop.RunFor(2f);
            Assert.IsTrue(GameViews.Static.overviewView.isShown);

            // Its Continue begins the next trip, as after the live completion.
            Host.Program.Click("OverviewViewView/ContinueButton");
            EngineLoop.RunFor(game.gameController.introTime + 5f);
            // The next trip starts again at day 1.
            Assert.AreEqual(1, game.player.dayNumber);
        }

        [Test]
        public void ASaveOfAnotherFormatIsRefusedAndANewTripBegins()
        {
            StartTrip();
            Host.Program.RunLine("TeleportTo Paris");
            Host.Program.RunLine("SaveGame");
            var save = Utils.Save.DoLoadFromUserData<Newtonsoft.Json.Linq.JObject>("Saves/Save1.bson");
            // The stored format number is set one below the current constant, and the save is
            // written back.
            save["formatVersion"] = Game.Constants.kSaveFormatVersion - 1;
            Utils.Save.DoSaveToUserData("Saves/Save1.bson", save);

            GameScene.Restart();
            // The mismatched save is refused, so a new trip begins with its prologue in London.
            Assert.IsTrue(game.prologueActive);
            Assert.IsTrue(game.player.currentCity.isLondon);
        }

        [Test]
        public void OnlyTheNewestSavesAreKept()
        {
            StartTrip();
            // Twelve saves on top of the start's save give thirteen, numbered 0 to 12.
            for (int i = 0; i < 12; i++)
                game.Save();

            // The number is cut from each name: "Saves/Save12.bson" gives "12.bson", split at the
            // dot into "12".
            var indices = saves.Select(s => int.Parse(s.Substring("Saves/Save".Length).Split('.')[0])).OrderBy(i => i).ToArray();
            Assert.AreEqual(Game.Constants.kDevelopmentBuildNumSavesInHistory, indices.Length);
            // Ten saves are kept here. They are the newest, 3 to 12, so the oldest numbers are the
            // ones dropped.
            Assert.AreEqual(Enumerable.Range(3, 10), indices);
        }

        [Test]
        public void ASaveThatFailsToLoadIsDroppedForThePreviousOne()
        {
            StartTrip();
            Host.Program.RunLine("TeleportTo Paris");
            Host.Program.RunLine("SaveGame");
            // Save1 is the save just written, after the start's Save0.
            byte[] damaged = Utils.UserData.ReadBytes("Saves/Save1.bson");
            damaged[4] = 99;   // an unknown BSON type: the save can't be read, nor its description
            Utils.UserData.WriteBytes("Saves/Save1.bson", damaged);

            // The release build's path: a debug build passes the exception on.
            Debug.isDebugBuild = false;
            try
            {
                GameScene.Restart();
            }
            finally
            {
                // Reset in finally, so a failing restart doesn't leave later tests on the release
                // path.
                Debug.isDebugBuild = true;
            }
            Assert.IsFalse(Utils.UserData.Exists("Saves/Save1.bson"));
            Assert.IsFalse(game.prologueActive);
            // The damaged save is deleted, and the start's save loads: London, after the intro.
            Assert.IsTrue(game.player.currentCity.isLondon);
        }
    }
}

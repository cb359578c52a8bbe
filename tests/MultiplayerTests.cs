/*
 * Multiplayer tests run against the Parse client with a logged-out device. They cover sign-up and
 * re-login from stored credentials, playthrough upload, other players' playthroughs arriving as
 * ghosts with their incidents, local ghosts of completed trips saved to disk, the feed's refresh
 * timing and recovery, and ghost-name censoring. SetUp restarts the scene, then blocks until a
 * session exists. It counts "MultiplayerPlayersUpdated" events in a field, which the timing tests
 * read. Game time is driven by changing EngineLoop.frameTime, and TearDown puts it back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Game.Player;
using GameData.Multiplayer;
using GameData.Multiplayer.Parse;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using Parse;
using UnityEngine;

namespace Tests
{
    public class MultiplayerTests
    {
        static IMultiplayerData multiplayerData { get { return GameData.Static.multiplayerData; } }
        static IPlayer player { get { return GameData.Static.player; } }

        /// <summary>
        /// Reset to zero in SetUp, so each test counts only the updates after its own login.
        /// </summary>
        int _feedUpdates;
        /// <summary>
        /// Kept so TearDown removes the same handler; otherwise handlers from earlier tests would
        /// stay registered.
        /// </summary>
        EventHandler<DynamicEvent.Args> _feedListener;

        /// <summary>A new trip on a device that has never logged in, counting the feed's updates.</summary>
        [SetUp]
        public void NewTrip()
        {
            // A login still running from the previous test could finish after the log-out below,
            // so wait for it first.
            GameScene.WaitFor(() => !AutomaticUserCreation.loginInProgress);
            ParseUser.LogOut();
            GameScene.Start(6f);
            _feedUpdates = 0;
            _feedListener = DynamicEvent.AddListener("MultiplayerPlayersUpdated", (source, args) => _feedUpdates++);
            // Every test therefore starts with a session in place.
            GameScene.WaitFor(() => multiplayerData.isLoggedIn);
        }

        [TearDown]
        public void StopCounting()
        {
            DynamicEvent.RemoveListener("MultiplayerPlayersUpdated", _feedListener);
            // Undoes the 60 s and 0.01 s frame times set by the feed tests.
            EngineLoop.frameTime = 1f / 30f;
        }


        /// <summary>
        /// Steps frames for real seconds rather than game seconds, sleeping 1 ms between steps so
        /// other threads get time, so async server calls can complete; 0.5 s gives at most about
        /// 500 steps.
        /// </summary>
        static void RunFramesFor(double seconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                EngineLoop.Step();
                Thread.Sleep(1);
            }
        }

        static void TravelToParis()
        {
            PlayerTests.Board(PlayerTests.Journey("London", "Paris"));
            // The 200 is the limit for the wait; the trip is done once the player is back in the
            // City state.
            PlayerTests.RunUntil(() => player.state == PlayerState.City, 200f);
        }

        [Test]
        public void StartingCreatesAUserAndLogsInAndTheNextStartLogsInAsTheSameUser()
        {
            // A sign-up creates the user, and the stored credentials must name the same user.
            string userName = ParseUser.CurrentUser.Username;
            StringAssert.StartsWith("UNITY_", userName);
            var credentials = JToken.Parse(Utils.UserData.ReadString("Multiplayer/Parse/user_credentials.json"));
            Assert.AreEqual(userName, (string)credentials["UserName"]);

            // Without the session, the stored credentials log in again rather than signing up.
            ParseUser.LogOut();
            GameScene.Restart(1f);
            GameScene.WaitFor(() => multiplayerData.isLoggedIn);
            Assert.AreEqual(userName, ParseUser.CurrentUser.Username);
            // Exactly one user exists on the server, so the restart logged in rather than signing
            // up a second user.
            Assert.AreEqual(1, ParseUser.Query.FindAsync().Result.Count());
        }

        [Test]
        public void TravellingUploadsThePlaythrough()
        {
            TravelToParis();
            // The upload is asynchronous, so the id appears only some frames after arrival.
            GameScene.WaitFor(() => multiplayerData.currentPlaythroughId != null);

            var playthrough = ParseObject.GetQuery("Playthrough").GetAsync(multiplayerData.currentPlaythroughId).Result;
            Assert.AreEqual(ParseUser.CurrentUser.ObjectId, playthrough.Get<ParseUser>("user").ObjectId);
            var routeHistory = GameData.Journeys.RouteHistory.CreateFromParseData(playthrough.Get<IDictionary<string, object>>("routeHistory"));
            Assert.AreEqual("Paris", routeHistory.lastHistoryItem.journey.destinationCity.name);
            Assert.IsFalse(playthrough.Get<bool>("completedTrip"));
        }

        [Test]
        public void ARefreshBringsOtherPlayersPlaythroughsAsGhostsWithTheirIncidents()
        {
            // Another player on this device travels to Paris: the story reports an incident on the way, kept on this device
            // as the playthrough is not yet on the server, and another in Paris, uploaded.
            TravelToParis();
            GameScene.WaitFor(() => multiplayerData.currentPlaythroughId != null);
            string otherPlaythroughId = multiplayerData.currentPlaythroughId;
            PlayerTests.Type("SetMoney 1234");
            PlayerTests.Type("SetHealth 70");
            GameData.Static.game.story.ContinueFrom(":journey_london_paris");
            const string text = "At Dover a porter dropped one of our trunks into the harbour.";
            Assert.AreEqual(2, player.historyOfIncidents.Count);
            Assert.AreEqual("StoryReportedIncident", ((IncidentBase)player.historyOfIncidents.Last()).gameEvent);
            // Waits until the upload of an incident has reached the server before saving.
            GameScene.WaitFor(() => ParseObject.GetQuery("Incident").FindAsync().Result.Any());
            GameData.Static.game.Save();

            // A new player starts from that save.
            Utils.UserData.RemoveEntry("Multiplayer/Parse/user_credentials.json");
            Utils.UserData.RemoveEntry("Multiplayer/Parse/currentplaythroughid");
            ParseUser.LogOut();
            GameScene.Restart(1f);

            // The ghost arrives only with a refresh, so poll until it is among the ghosts.
            GameScene.WaitFor(() => multiplayerData.ghosts.Any(ghost => ghost.parsePlaythroughId == otherPlaythroughId));
            var otherGhost = multiplayerData.ghosts.First(ghost => ghost.parsePlaythroughId == otherPlaythroughId);
            Assert.IsFalse(otherGhost.isLocalPlayer);
            Assert.AreEqual("Paris", otherGhost.routeHistory.lastHistoryItem.journey.destinationCity.name);
            Assert.AreEqual(text, otherGhost.incidents.Single().text);
            Assert.AreEqual(text, multiplayerData.remoteIncidents.Single().text);
            // The money and health of the ghost are those set by SetMoney and SetHealth before the
            // save.
            Assert.AreEqual(1234, otherGhost.latestMoney.pounds);
            Assert.AreEqual(70, otherGhost.latestHealth);
        }

        [Test]
        public void ACompletedTripIsKeptAsALocalGhostWhoseRouteTheNextTripShows()
        {
            PlayerTests.Type("TeleportTo Lisbon");
            PlayerTests.Board(PlayerTests.Journey("Lisbon", "London"));
            GameData.Static.game.story.ContinueFrom(":journey_london_paris");   // the story reports an incident on the way
            // Lisbon to London finishes the trip; 400 is the wait limit for this longer journey.
            PlayerTests.RunUntil(() => player.state == PlayerState.City, 400f);
            Assert.IsTrue(player.completedRunthrough);

            // The first completion is written as completion1, matching completionIndex 1.
            Assert.IsTrue(Utils.UserData.Exists("Multiplayer/Ghosts/completion1.bson"));
            var ghost = multiplayerData.MostRecentLocalCompletedPlaythrough();
            Assert.IsTrue(ghost.completedTrip);
            Assert.AreEqual(1, ghost.completionIndex);
            // Reading the file back checks that saving keeps the local-player flag, the route and
            // every incident field compared below.
            var saved = Utils.Save.DoLoadFromUserData<Ghost>("Multiplayer/Ghosts/completion1.bson");
            Assert.IsTrue(saved.isLocalPlayer);
            Assert.AreEqual("London", saved.routeHistory.lastHistoryItem.journey.destinationCity.name);
            // With its incident: the trunk lost at Dover, where and when, and the player's state then.
            IIncident kept = ghost.incidents.Single(), loaded = saved.incidents.Single();
            Assert.AreEqual("At Dover a porter dropped one of our trunks into the harbour.", loaded.text);
            Assert.AreEqual(kept.coordinates, loaded.coordinates);
            Assert.AreEqual(kept.clockTime, loaded.clockTime);
            Assert.AreEqual(kept.transportType, loaded.transportType);
            Assert.AreEqual(kept.money, loaded.money);
            Assert.AreEqual(kept.health, loaded.health);
            Assert.AreEqual(kept.dayAdjustedForDateLine, loaded.dayAdjustedForDateLine);

            Host.Program.Click("OverviewViewView/ContinueButton");
            EngineLoop.RunFor(GameData.Static.game.gameController.introTime + 5f);
            PlayerTests.Type("PassTimeToDay 2");
            // After Continue starts a new trip and the intro has passed, by day 2 the last trip's
            // Lisbon to London journey is drawn as a ghost.
            GameScene.WaitFor(() => GameViews.Static.globeView.journeyManager.mutableJourneys[PlayerTests.Journey("Lisbon", "London")].isGhost);
        }

        [Test]
        public void TheFeedRefreshesAfterLoginThenEveryFifteenMinutes()
        {
            // The feed counts down only once the trip has begun.
            PlayerTests.Type("SetDay 2");
            // Day 2 begins the trip, and the refresh after login brings the first update.
            GameScene.WaitFor(() => _feedUpdates == 1);

            // 14 frames of 60 s are 14 minutes of game time, one short of the 15-minute interval,
            // so no refresh is due; the half second of short frames lets any pending reply arrive
            // and proves none came.
            EngineLoop.frameTime = 60f;
            EngineLoop.RunFrames(14);
            EngineLoop.frameTime = 0.01f;
            RunFramesFor(0.5);
            Assert.AreEqual(1, _feedUpdates);

            EngineLoop.frameTime = 60f;
            // One more minute reaches 15 minutes, so a second update must follow.
            EngineLoop.RunFrames(1);
            EngineLoop.frameTime = 0.01f;
            GameScene.WaitFor(() => _feedUpdates == 2);
        }

        [Test]
        public void AFailedRefreshIsFollowedByAGoodOne()
        {
            PlayerTests.Type("SetDay 2");
            GameScene.WaitFor(() => _feedUpdates == 1);

            string playthroughs = Path.Combine(Application.persistentDataPath, "ParseServer", "Playthrough.json");
            // A table file the server cannot parse makes the refresh fail; a second later no
            // update has been counted.
            File.WriteAllText(playthroughs, "not a table");
            multiplayerData.Refresh();
            RunFramesFor(1);
            Assert.AreEqual(1, _feedUpdates);

            File.Delete(playthroughs);
            // With the bad file gone the next refresh succeeds, so a failure does not stop later
            // refreshes.
            multiplayerData.Refresh();
            GameScene.WaitFor(() => _feedUpdates == 2);
        }

        [Test]
        public void GhostNamesAreCensoredAlsoWhenReadBackFromDisk()
        {
            var named = new Ghost { playerName = "Phileas Fogg" };
            var banned = new Ghost { playerName = "God damn Fix" };
            Assert.AreEqual("Phileas Fogg", named.playerName);
            // A banned name leaves playerName null while uncensoredName keeps the text as given.
            Assert.IsNull(banned.playerName);
            Assert.AreEqual("God damn Fix", banned.uncensoredName);

            // A save and load round trip must give the same results, so the check also applies to
            // values read from disk.
            var namedLoaded = Utils.Save.DoLoad<Ghost>(Utils.Save.DoSave(named));
            var bannedLoaded = Utils.Save.DoLoad<Ghost>(Utils.Save.DoSave(banned));
            Assert.AreEqual("Phileas Fogg", namedLoaded.playerName);
            Assert.IsNull(bannedLoaded.playerName);
            Assert.AreEqual("God damn Fix", bannedLoaded.uncensoredName);
        }
    }
}

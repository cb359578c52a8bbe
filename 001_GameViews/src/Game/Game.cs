/*
 * Runs the game session as a Unity component. Awake gathers the story, globe, audio, store and
 * controller components, wires story actions, and listens for the events that request saves. It
 * owns an autosave history kept in user data as numbered Saves/SaveN.bson entries: player or
 * inventory events mark a save as pending, Update writes it on the next frame through
 * OnSaveOrLoad, and then old entries are trimmed. Load reads the newest entry and, in non-debug
 * builds, falls back to older ones when loading fails. Trip completion updates persistent
 * completion stats and multiplayer ghosts. Update also polls focus-driven clock pausing, creation
 * of the Parse upload trigger and the onboarding flags.
 */
using Teltedor;
using GameData;
using GameData.Journeys;
using Game.Player;
using Game;
using UnityEngine;
using U3D.Threading;
using U3D.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameData.Multiplayer;
using Parse;
using GameData.Multiplayer.Parse;
using Game.Multiplayer.Parse;
using GameViews.Globe;
using Game.Audio;
using Newtonsoft.Json.Linq;
using System.Net;

namespace Game
{
    /// <summary>
    /// Holds the event names raised through DynamicEvent and the build flags that Game reads.
    /// Raising kSaveFormatVersion makes every existing save fail the format check in OnSaveOrLoad,
    /// so those saves are no longer loaded.
    /// </summary>
    static public class Constants
    {
		/// <summary>
		/// Game listens for this event in SetUpGameEvents and handles it in GameSetupComplete.
		/// </summary>
		public const string kEvent_GameSetupComplete = "GameSetupComplete";
		/// <summary>
		/// Raised at the end of Reset, after the new player has been created.
		/// </summary>
		public const string kEvent_GameDidReset = "GameDidReset";
		/// <summary>
		/// Raised by TripCompleted only when the completion is actually counted.
		/// </summary>
		public const string kEvent_GameCompleted = "GameCompleted";
		public const string kEvent_PlayerCreated = "PlayerCreated";
		public const bool kEnableSlowTests = false;

        // -----------------
        // BEGIN RELEASE TEAM CONTROLLED FLAGS
        //
        // Release team should only touch the lines below here in this class (or other classes flagged with this message).
        // If you need to change things below that are unexpected PLEASE TALK TO / NOTIFY US FIRST.

        /// <summary>
        /// If disabled then gameplay will be as with the version submitted for certification and other flags will be ignored.
        /// </summary>
        public readonly static bool kDisableAllStories = false;

        /// <summary>
        /// Do not modify this without speaking to us first.
        /// </summary>
        public static int kSaveFormatVersion = 5;

        /// <summary>
        /// If enabled then the screen will automatically scroll and show new info.
        /// Used to spot obvious show-stoppers.
        /// </summary>
        public readonly static bool kAutoPlay = false;

        /// <summary>
        /// If enabled then attempts to load from the last save will be skipped.
        /// </summary>
        public readonly static bool kSkipLoad = false;

        /// <summary>
        /// If enabled then saving is disabled (useful for debugging + Release team does not need to modify this).
        /// </summary>
        public readonly static bool kSkipSave = false;

        /// <summary>
        /// If enabled then pre-game story for London is skipped.
        /// </summary>
        public readonly static bool kSkipLondonInto = false;

        /// <summary>
        /// If enabled then this will skip the prologue.
        /// </summary>
        public readonly static bool kSkipPrologue = false;

        /// <summary>
        /// If enabled then this will skip all the ink-based stories in the prologue.
        /// </summary>
        public readonly static bool kSkipPrologueStory = false;

        /// <summary>
        /// If 0, no code to remove saves is used (previous behaviour), otherwise the
        /// number of saves to be kept in the save history (should be >0 for release build).
        /// </summary>
        public readonly static int kDevelopmentBuildNumSavesInHistory = 10;

        /// <summary>
        /// The number of saves to keep in the save history for release builds (must be >0).
        /// </summary>
        public readonly static int kReleaseBuildNumSavesInHistory = 4;

        /// <summary>
        /// If enabled then the feature is enabled. This is not moved to Release control for
        /// the first pass (2015-01). The flag means that the feature can still be activated
        /// and building / debugging done on certain devices when not enabled.
        /// </summary>
        public readonly static bool kEnableMultiplayer = true && GameData.Multiplayer.Constants.kEnableMultiplayer;
    }

    /// <summary>
    /// One component holds the whole session. Other code reaches the story, player, globe controls,
    /// audio, store and controller through its getters, and Utils.Save calls OnSaveOrLoad on it to
    /// write or restore the complete game.
    /// </summary>
    public class Game : MonoBehaviour, IGame, Utils.Save.ICustomSave 
    {
        /// <summary>
        /// Every save entry lives under this prefix. SaveLocationForIndex, nextSaveLocation and
        /// saveGamesRegex must all agree with it.
        /// </summary>
        private const string kSaveRootLocation = "Saves/";
        /// <summary>
        /// These user-data keys hold the completion statistics. They sit outside the save history,
        /// so DeleteSave and RevertSave never remove them.
        /// </summary>
        private const string numberOfCompletionsUserDataLocation = "Game/numberOfCompletions";
        private const string numberOfWinsUserDataLocation = "Game/numberOfWins";
        private const string lastCompletionSeedUserDataLocation = "Game/lastCompletionSeed";

        /// <summary>
        /// RecreatePlayer instantiates this prefab each time a player is built and takes its
        /// Player.Player component.
        /// </summary>
        public Transform playerPrefab = null;

        /// <summary>
        /// These handles are kept so ClearEvents can remove exactly the delegates that
        /// SetUpGameEvents added.
        /// </summary>
        EventHandler<DynamicEvent.Args> _gameSetupCompleteHandler = null;
        EventHandler<DynamicEvent.Args> _playerArrivedAtCityHandler = null;
        
        Story _story = null;
        Player.Player _player = null;
        GlobeController _globeController = null;
        GlobeCameraControls _globeCameraControls = null;
        GlobeControls _globeControls = null;
		GameAudio _gameAudio = null;
        GameController _gameController;
        ParseSaveUploadTrigger _parseSaveUploadTrigger = null;
        StoreWrapper _storeWrapper = null;
        /// <summary>
        /// Written to and restored from the save, so a game reloaded from an injected save keeps
        /// uploads switched off.
        /// </summary>
        bool _multiplayerUploadsDisabled = false;

        /// <summary>
        /// Cached highest save number. A value of -1 means either not yet scanned or no saves at
        /// all, and in both cases latestSaveIndex scans user data again.
        /// </summary>
        int _latestSaveIndex = -1;
        /// <summary>
        /// Set by SetNeedsSave and cleared by Update. Several save requests within one frame
        /// therefore produce a single save.
        /// </summary>
        bool _needsSave = false;
        /// <summary>
        /// Effective focus used to pause the clock. It can stay true while the window is unfocused;
        /// see the applicationHasFocus setter.
        /// </summary>
        bool _applicationHasFocus = true;
        /// <summary>
        /// Raw focus value reported by Unity's OnApplicationFocus. Update copies it into
        /// applicationHasFocus.
        /// </summary>
        bool _backendApplicationHasFocus = true;
        /// <summary>
        /// Set by the first setup-complete event so that a later one performs the multiplayer
        /// refresh.
        /// </summary>
        bool _tryMultiplayerRefresh = false;
        /// <summary>
        /// Once an injected save sets this, Save does nothing for the rest of this instance's life.
        /// </summary>
        bool _savesAreDisabled = false;

        /// <summary>
        /// Save-event listeners added by SetSaveEvents; ClearEvents removes them.
        /// </summary>
        ICollection<Utils.Pair<string, EventHandler<DynamicEvent.Args>>> _eventHandlers = new HashSet<Utils.Pair<string, EventHandler<DynamicEvent.Args>>>();

        public Teltedor.Story story { get { return _story; } }
        public IPlayer player { get { return _player; } }
        public IVersionNumber appVersion { get { return GameData.Static.appVersionNumber; } }

		public bool applicationHasFocus 
		{ 
			get { return _applicationHasFocus; } 
			// Focus is forced on before the game has begun and while a journey is active. The
			// clock is therefore paused only when focus is really lost mid-game and the player is
			// not travelling. The clock command is sent only when the effective value changes, so
			// repeated calls from Update do nothing extra.
			private set
			{
				bool isOnJourney = player != null && player.activeJourney != null;
				bool hasFocus = value || !hasBegunGame || isOnJourney;

				if(_applicationHasFocus != hasFocus)
				{
					_applicationHasFocus = hasFocus;

					if(_applicationHasFocus)
					{
						Utils.Log("Game: Resuming game clock as regained focus.");
						clock.CancelTimeCommandForLayer(ClockLayer.ApplicationFocusPause);
					}
					else
					{
						Utils.Log("Game: Pausing game clock as lost focus.");
						clock.PauseTime(ClockLayer.ApplicationFocusPause);
					}
				}
			}
		}
        
        public GameController gameController { get { return _gameController; } }
        public StoreWrapper store { get { return _storeWrapper; } }
        public GlobeController globeController { get { return _globeController; } }
        public GlobeCameraControls globeCameraControls { get { return _globeCameraControls; } }
        public GlobeControls globeControls { get { return _globeControls; } }
		public GameAudio gameAudio { get { return _gameAudio; } }

        public bool isMultiplayerLoggedIn
        {
            get
            {
                // Returns false whenever the multiplayer feature flag is off, without consulting
                // multiplayerData.
                return Constants.kEnableMultiplayer && multiplayerData.isLoggedIn;
            }
        }

        public bool areMultiplayerUploadsDisabled
        {
            get
            {
                return _multiplayerUploadsDisabled;
            }
        }

        /// <summary>
        /// The flag is also saved through OnSaveOrLoad. If the upload trigger does not exist yet,
        /// CreateParseSaveUploadTrigger applies the flag when it creates the trigger.
        /// </summary>
        public void DisableMultiplayerUploads()
        {
            Utils.Log("Game: Disabling Multiplayer Uploads");
            _multiplayerUploadsDisabled = true;

            if (_parseSaveUploadTrigger != null)
            {
                _parseSaveUploadTrigger.DisableUploads();
            }
        }

        #region Game State

        public Parse.ParseObject currentPlaythrough
        {
            get
            {
                // Returns null when no multiplayer data object is registered; currentPlaythroughId
                // follows the same rule.
                if (multiplayerData != null)
                {
                    return multiplayerData.currentPlaythrough;
                }
                else
                {
                    return null;
                }
            }
        }

        public string currentPlaythroughId
        {
            get
            {
                if (multiplayerData != null)
                {
                    return multiplayerData.currentPlaythroughId;
                }
                else
                {
                    return null;
                }
            }
        }

		/// <summary>
		/// While true, SaveEventFired ignores save events and hasBegunGame reports false.
		/// </summary>
		public bool prologueActive { get; set; }
		public bool hasBegunGame
		{
			get
			{
				// The game counts as begun unless it is still in its opening state: day 1, hour
				// 12, in London, with the explore story content not yet seen. For example, day 1
				// at 12:00 in London with storyContentSeenForExplore false gives false; moving to
				// 13:00 or leaving London gives true. It is also false during the prologue or
				// before the player and clock time exist.
				return player != null && clock != null && clock.currentTime != null && !prologueActive && (clock.currentTime.days != 1 || clock.currentTime.hoursPart.hours != 12 || player.currentCity == null || !player.currentCity.isLondon || player.storyContentSeenForExplore);
			}
		}
		/// <summary>
		/// These one-way flags are set from Update and cleared only by Reset.
		/// </summary>
		public bool hasBegunGameAndVisitedMarketAndZoomedOut{ get; set; }
		public bool hasBegunGameAndVisitedMarketAndZoomedOutAndFinishedDisplayingRoutes{ get; set; }
		public bool epilogueActive { get; set; }
        
		/// <summary>
		/// Passes straight through to the globe view's journey manager; this class keeps no copy.
		/// </summary>
		public ICustomJourneyManagerMutable customJourneys
		{
			get
			{ 
				return globeView.journeyManager.customJourneyManagerMutable;
			} 
			
			set
			{ 
				globeView.journeyManager.customJourneyManagerMutable = value;
			} 
		}

        /// <summary>
        /// Loaded from user data in Awake and written back by TripCompleted. Like numberOfWins, it
        /// is not part of the save file.
        /// </summary>
        public int numberOfCompletions
        {
            get; set;
        }

        public int numberOfWins
        {
            get; set;
        }

		public string playerName
		{
			get
			{
				return _player.playerName;
			}
		}

        /// <summary>
        /// Gates SaveEventFired. SetupNewTrip clears it, so save events are ignored until other
        /// code sets it true again.
        /// </summary>
        public bool safeToSave { get; set; }

        /// <summary>
        /// The order matters. The story is reset before the non-debug DEBUG variable is written.
        /// The multiplayer playthrough is renewed before the player is recreated.
        /// kEvent_GameDidReset is raised last, so listeners already see the new player.
        /// </summary>
        public void Reset()
        {
			prologueActive = false;
			epilogueActive = false;
			hasBegunGameAndVisitedMarketAndZoomedOut = false;
			hasBegunGameAndVisitedMarketAndZoomedOutAndFinishedDisplayingRoutes = false;
            story.ResetAll();

            if (!Debug.isDebugBuild)
            {
                // Release builds force the story's DEBUG variable off after every reset.
                story.state.SetVariable("DEBUG", false);
            }

			customJourneys.Reset();
            
            // Starts a new upload playthrough and a new multiplayer playthrough, then refreshes,
            // but only when logged in.
            if (Constants.kEnableMultiplayer && isMultiplayerLoggedIn)
            {
                if (parseSaveUploadTrigger != null)
                {
                    parseSaveUploadTrigger.StartNewPlaythrough();
                }

                multiplayerData.Reset();
                multiplayerData.StartNewPlaythrough();
                multiplayerData.Refresh();
            }

            RecreatePlayer();

			DynamicEvent.Raise(Constants.kEvent_GameDidReset);
        }

        /// <summary>
        /// Sets up a new trip from London with background story etc...
        /// </summary>
        public void SetupNewTrip()
        {
            Reset();

            // Reset has just cleared prologueActive, so setting it here starts the new trip in the
            // prologue with saving suppressed.
            prologueActive = true;
            safeToSave = false;
            player.SetupInLondon();
        }

        void SetUpGameEvents()
        {
            // Each listener's returned delegate is stored so ClearEvents can detach it in
            // OnDestroy.
            _gameSetupCompleteHandler = DynamicEvent.AddListener(Constants.kEvent_GameSetupComplete, delegate 
            {
                GameSetupComplete();
            });

            _playerArrivedAtCityHandler = DynamicEvent.AddListener("PlayerArrivedAtCity", delegate 
            {
                PlayerArrivedInCity();
            });
        }

        void ClearEvents()
        {
            if (_gameSetupCompleteHandler != null)
            {
                DynamicEvent.RemoveListener(Constants.kEvent_GameSetupComplete, _gameSetupCompleteHandler);
                _gameSetupCompleteHandler = null;
            }

            if (_playerArrivedAtCityHandler != null)
            {
                DynamicEvent.RemoveListener("PlayerArrivedAtCity", _playerArrivedAtCityHandler);
                _playerArrivedAtCityHandler = null;
            }

            foreach (Utils.Pair<string, EventHandler<DynamicEvent.Args>> pair in _eventHandlers)
            {
                DynamicEvent.RemoveListener(pair.first, pair.second);
            }
        }

        /// <summary>
        /// The first call with multiplayer enabled only sets _tryMultiplayerRefresh. A refresh
        /// needs both that flag and a login, so it happens on a later event. If the player is not
        /// logged in, the flag stays set and the first event after login refreshes.
        /// </summary>
        void GameSetupComplete()
        {
            // If multiplayer is available and we're ready to refresh
            // then let's do that now
            if (isMultiplayerLoggedIn && _tryMultiplayerRefresh)
            {
                multiplayerData.Refresh();
            }
            else if (Constants.kEnableMultiplayer)
            {
                _tryMultiplayerRefresh = true;
            }
        }

        void PlayerArrivedInCity()
        {
            // Every city arrival is checked; only an arrival that leaves the player back in London
            // ends the trip.
            if (player.backInLondon)
            {
                TripCompleted();
            }
        }

        /// <summary>
        /// Only entries of this shape count as saves in the history.
        /// </summary>
        static Regex saveGamesRegex = new Regex(@"^Saves/Save([0-9]+)\.bson$");
    
        #endregion Game State

        #region World Wide Trip

        /// <summary>
        /// Counts a completion at most once per seed. The seed of the last counted completion is
        /// kept in user data. Returning to London again on the same seed skips the whole block,
        /// including the stats, ghost, store update, analytics and kEvent_GameCompleted. For
        /// example, a stored seed of 7 and a current seed of 7 does nothing, while a current seed
        /// of 8 counts and stores 8.
        /// </summary>
        void TripCompleted()
        {
            int lastWonOrCompletedSeed = Utils.UserData.ReadInt(lastCompletionSeedUserDataLocation, -1);
            int currentSeed = random.seedIndex;

            // -1 is the default when no completion has ever been stored, so the first completion
            // always counts.
            if (lastWonOrCompletedSeed == -1 || lastWonOrCompletedSeed != gameData.random.seedIndex)
            {
                numberOfCompletions++;

                if (player.won)
                {
                    numberOfWins++;
                }

                // Save the new stats
                Utils.UserData.DisableAutoFlush();
                // The three stat writes are grouped inside DisableAutoFlush and ResumeAutoFlush,
                // the same bracketing used around every batch of user-data writes in this class.
                Utils.UserData.WriteInt(numberOfCompletionsUserDataLocation, numberOfCompletions);
                Utils.UserData.WriteInt(numberOfWinsUserDataLocation, numberOfWins);
                Utils.UserData.WriteInt(lastCompletionSeedUserDataLocation, currentSeed);
                Utils.UserData.ResumeAutoFlush();

                // The completed trip is kept as a local ghost, indexed by this completion.
                SavePlayerGhost();

                // The story's finishing balance, counted as the store counts it
                story.state.SetVariable("final_finances", store.finalFinances);

                // Update our Store
                store.CompletedWorldwideTrip();

                // Analytics
                var trackName = "Completed trip";
                var trackData = new Dictionary<string, string>
                {
                    { "Days", player.dayNumberAdjustedForDateLine.ToString() },
                    { "Number of completions", numberOfCompletions.ToString() },
                    { "Seed", currentSeed.ToString() },
                    { "Platform", "Unity_" + Application.platform },
                };

                // The returned task is not awaited, so kEvent_GameCompleted is raised without
                // waiting for analytics.
                ParseAnalytics.TrackEventAsync(trackName, trackData);

                DynamicEvent.Raise(Constants.kEvent_GameCompleted);
            }
        }

        /// <summary>
        /// Runs the story from the given knot and returns the first content item of the produced
        /// chunk if that item is a string, otherwise null. The chunk is then removed while its
        /// logic is kept, so the lookup leaves no visible text in the story output. Null is also
        /// returned when ContinueFrom gives null or the chunk is empty.
        /// </summary>
        public string TextFromInkAt(string lookUpKnot)
        {
            string result = null;

            if (story.ContinueFrom(lookUpKnot) != null)
            {
                var chunk = story.state.LatestChunk.Content;
                story.state.RemoveLastChunkPreservingLogic();

                if (chunk.Count > 0)
                {
                    result = chunk[0] as string;
                }
            }

            return result;
        }

        #endregion World Wide Trip

        #region Ghosts

        /// <summary>
        /// Builds a snapshot of the current player for multiplayer ghosts. In TripCompleted,
        /// completionIndex is read after numberOfCompletions has been incremented, so a ghost saved
        /// there carries the new count, for example 3 for the third completion.
        /// </summary>
        public Ghost CreatePlayerGhost()
		{
			var currentPlayer = player;
            return new Ghost(currentPlayer.routeHistory) 
            {
                incidents = currentPlayer.historyOfIncidents,
                lastUpdated = DateTime.UtcNow,
                parsePlaythrough = currentPlaythrough,
                completionIndex = numberOfCompletions,
                completedTrip = currentPlayer.completedRunthrough,
                haveDied = currentPlayer.haveDied,
                coordinates = currentPlayer.coordinates,
                time = clock.currentTime,
                playerName = playerName,
                isLocalPlayer = true,
            };
        }

        /// <summary>
        /// Creates the snapshot, adds it to multiplayer data, and returns that same instance.
        /// </summary>
        public Ghost SavePlayerGhost()
        {
            var ghost = CreatePlayerGhost();
            multiplayerData.AddGhost(ghost);
            return ghost;
        }

        /// <summary>
        /// Delegates entirely to multiplayerData; nothing is cached here.
        /// </summary>
        public Ghost previousRouteGhost
        {
            get
            {
                return multiplayerData.MostRecentLocalCompletedPlaythrough();
            }
        }

        #endregion Ghosts

        #region ICustomSave

        /// <summary>
        /// One method serves both directions, so saving and loading walk the same keys in the same
        /// order. On load, the format version is checked first, and an IncorrectSaveFormatException
        /// aborts before any state changes; Load catches that type separately from other errors.
        /// The story state, custom journeys, player, seed and uploads flag are then written or
        /// read. appVersion and Description are written only, so a save can be described without
        /// loading it.
        /// </summary>
        public void OnSaveOrLoad(ref JToken saveData, Utils.Save.Operation operation)
        {
            // Save format validation
            int currentFormatVersion = Constants.kSaveFormatVersion;

            if(operation == Utils.Save.Operation.Load)
            {
                // A save without formatVersion reads as -1, which never matches the current
                // version.
                int saveDataFormatVersion = saveData.TryChildAsObject<int>("formatVersion", -1);

                if(currentFormatVersion != saveDataFormatVersion)
                {
                    Utils.Log(Utils.LogType.Warning, "Could not load save as incorrect format version number (was: " + saveDataFormatVersion + " expected: " + currentFormatVersion);
                    throw new IncorrectSaveFormatException(saveDataFormatVersion, currentFormatVersion);
                }
            }
            else
            {
                saveData["formatVersion"] = currentFormatVersion;
            }

            // Story state
            if(operation == Utils.Save.Operation.Save)
            {
                saveData["story"] = story.state.tokenOfData;
            }
            else
            {
                // Story state loads before RecreatePlayer, which then attaches the new player as
                // the story's storyVariableObserver.
                story.state.LoadFromToken(saveData["story"], story);
            }

            // Setup player
            if(operation == Utils.Save.Operation.Load && _player == null)
            {
                // A player must exist before the "player" key is loaded into _player further down.
                RecreatePlayer();
            }

            // From the Globe view
            var journeyManagerRef = journeyManager.customJourneyManagerMutable;
			Utils.Save.DoSaveOrLoadFor(ref journeyManagerRef, saveData, "customJourneys", operation);
			journeyManager.customJourneyManagerMutable = journeyManagerRef;
			Utils.Save.DoSaveOrLoadFor(ref _player, saveData, "player", operation);
            // The seed goes through the gameSeed property, which reads and writes
            // gameData.random.seedIndex.
            gameSeed = Utils.Save.DoSaveOrLoadFor(gameSeed, saveData, "gameSeed", operation);

            // So we can describe the save when we load it
            if (operation == Utils.Save.Operation.Save)
            {
                Utils.Save.DoSaveFor(appVersion.versionNumberString, saveData, "appVersion");
                Utils.Save.DoSaveFor(descriptionOfGame, saveData, "Description");
            }
            
            // Keeping this flag in the save means a reloaded injected save still has uploads
            // disabled.
            Utils.Save.DoSaveOrLoadFor(ref _multiplayerUploadsDisabled, saveData, "multiplayerUploadsDisabled", operation);
        }

        string descriptionOfGame
        {
            get
            {
                return player.descriptionOfSituation;
            }
        }

        int gameSeed 
        { 
            get { return gameData.random.seedIndex; } 
            set { gameData.random.seedIndex = value; } 
        }
        
        #endregion ICustomSave

        #region Save & load
        
		/// <summary>
		/// Each listed event only requests a save through SaveEventFired; the actual write happens
		/// later in Update.
		/// </summary>
		void SetSaveEvents(ICollection<string> saveEvents)
        {
			foreach (string saveEvent in saveEvents)
			{
                var eventHandler = DynamicEvent.AddListener(saveEvent, delegate 
                {
					SaveEventFired();
                });

                _eventHandlers.Add(new Utils.Pair<string, EventHandler<DynamicEvent.Args>>(saveEvent, eventHandler));
            }
        }
        
		void SaveEventFired()
		{
			// Events during the prologue, or while safeToSave is false, are dropped rather than
			// queued.
			if(!prologueActive && safeToSave)
			{
				SetNeedsSave();
			}
		}

        /// <summary>
        /// Public entry point that schedules a save for the next Update, bypassing the prologue and
        /// safeToSave checks.
        /// </summary>
        public void SetNeedsSave()
        {
            _needsSave = true;
        }

        /// <summary>
        /// Gets the names of save games which are present in user data.
        /// </summary>
        /// <value>The save game locations.</value>
        string[] saveGameLocations
        {
            get 
            {
                // Only entries matching saveGamesRegex count, so other user-data keys such as the
                // completion stats are never treated as saves.
                return Utils.UserData.EntriesMatching(saveGamesRegex);
            }
        }

        /// <summary>
        /// Finds indices of saves in storage.
        /// </summary>
        /// <value>The save game indices.</value>
        int[] saveGameIndices
        {
            get
            {
                var saveLocations = saveGameLocations;
                int[] indices = new int[saveLocations.Length];
                int count = 0;

                // Each location already matched the regex, so group 1 is its digit run. A number
                // too large for Int32 makes Int32.Parse throw. The resulting order follows
                // EntriesMatching, not numeric order.
                foreach (var loc in saveLocations)
                {
                    var match = saveGamesRegex.Match(loc);
                    var index = Int32.Parse(match.Groups[1].Value);
                    indices[count++] = index;
                }

                return indices;
            }
        }

        /// <summary>
        /// Scans once and caches the maximum index. Save increments the cache, and DeleteSave and
        /// RevertSave change it. With no saves the value stays -1, so the scan repeats on every
        /// read. For example, entries Save3, Save4 and Save5 give 5.
        /// </summary>
        int latestSaveIndex
        {
            get
            {
                if (_latestSaveIndex == -1)
                {
                    foreach (var index in saveGameIndices)
                    {
                        _latestSaveIndex = Mathf.Max(index, _latestSaveIndex);
                    }
                }

                return _latestSaveIndex;
            }
        }

        string latestSaveLocation
        {
            get
            {
                var index = latestSaveIndex;

                // Null when no save exists.
                if (index >= 0)
                {
                    return SaveLocationForIndex(index);
                }
                else
                {
                    return null;
                }
            }
        }

        string SaveLocationForIndex(int index)
        {
            return kSaveRootLocation + "Save" + index + ".bson";
        }

        /// <summary>
        /// One past the highest index: Save6.bson after Save5, or Save0.bson when there are no
        /// saves.
        /// </summary>
        string nextSaveLocation
        {
            get
            {
                var index = latestSaveIndex + 1;
                return kSaveRootLocation + "Save" + index + ".bson";
            }
        }
    
        /// <summary>
        /// Returns without writing while saves are disabled or tests are running. Otherwise it
        /// writes the whole game through OnSaveOrLoad to the next numbered entry and trims the
        /// history. The cached index advances only after the write succeeds. A failed write is
        /// logged and rethrown.
        /// </summary>
        public void Save()
        {
            if (_savesAreDisabled)
            {
                Utils.Log("Skipping requested save as saves are disabled");
                return;
            }

            // Disable saving while running tests.
            if (Utils.Testomatic.isRunningTests){
                Utils.Log("Saving game is disabled during Testomatic tests.");
                return;    
            }

            var timer = new Utils.Profiling.Timer();

            if (!Constants.kSkipSave)
            {
                // Reading nextSaveLocation fills the index cache, which the _latestSaveIndex++
                // below relies on.
                var currSaveLocation = nextSaveLocation;

                Utils.Log("Saving...");

                Utils.UserData.DisableAutoFlush();

				try
				{
                    Utils.Save.DoSaveToUserData(currSaveLocation, this);
                    _latestSaveIndex++;
					Utils.Log("Saved: " + GetSaveDescription(currSaveLocation));
                }
				catch
				{
					Utils.Log(Utils.LogType.Error, "Error saving to location " + currSaveLocation);
					throw;
				}

                // From Constants: debug builds keep 10 saves and release builds keep 4.
                var numberOfSavestoKeep = Debug.isDebugBuild ? Constants.kDevelopmentBuildNumSavesInHistory : Constants.kReleaseBuildNumSavesInHistory;

                if (numberOfSavestoKeep > 0)
                {
                    // Keeps the newest saves only. Example: release keeps 4, latest index 10, so
                    // saves below 7 are removed, leaving 7 to 10.
                    var lastSaveRemoved = latestSaveIndex - numberOfSavestoKeep + 1;
                    // Early in a history the bound is 0 or negative; for example, latest 2 with 4
                    // kept gives -1, and RemoveSavesBefore then removes nothing.
                    RemoveSavesBefore(lastSaveRemoved);
                }

                Utils.UserData.ResumeAutoFlush();
            }
            else
            {
                Utils.Log(Utils.LogType.Warning, "Skipping saving game as " + typeof(Constants).FullName + "." + "kSkipSave" + " is true");
            }

            Utils.Log("Save took " + timer.runningTime);
        }

        /// <summary>
        /// Removes all saves with an index before the one specified.
        /// </summary>
        /// <param name="saveIndex">The index of the first save to preserve</param>
        void RemoveSavesBefore(int saveIndex)
        {
            // A bound of 0 or below cannot exclude any non-negative index, so the scan is skipped.
            if (saveIndex > 0)
            {
                Utils.UserData.DisableAutoFlush();
                
                int[] saveLocationIndices = saveGameIndices;

                // The indices come from a fresh scan, so gaps in the numbering are handled.
                foreach (var index in saveLocationIndices)
                {
                    if (index < saveIndex)
                    {
                        DeleteSaveAtLocation(SaveLocationForIndex(index));
                    }
                }

                Utils.UserData.ResumeAutoFlush();
            }
        }

        public string currentSaveDescription 
        {
            get
            {
                return GetSaveDescription(latestSaveLocation);
            }
        }

        /// <summary>
        /// Loads the saved game state.
        /// </summary>
        /// <returns>true if loaded, false otherwise (for instance, if user opts not to load).</returns>
        public bool Load()
        {
            // Disable loading while running tests.
            if (Utils.Testomatic.isRunningTests){
                Utils.Log("Loading saved games is disabled during Testomatic tests.");
                return false;    
            }

            // Find the latest save location
            var saveLocation = latestSaveLocation;
            bool wasSuccessful = false;

            // After RevertSave has stepped down to 0, the cached index can point at a missing
            // entry, so the entry's existence is checked as well.
            if (saveLocation != null && Utils.UserData.Exists(saveLocation))
            {
				Utils.Log("Loading: " + GetSaveDescription(saveLocation));

				try
				{
                    // Load back the state of this Game
                    Utils.Save.DoLoadFromUserDataToInstance(this, saveLocation);
                    wasSuccessful = true;

                    if (Analytics.Instance != null)
                    {
                        Analytics.changeScreen ("Save Game Successfully Loaded");
                    }
                }
				catch(IncorrectSaveFormatException saveException)
				{
					// An out-of-date format is only reported and Load returns false; the save is
					// neither reverted nor uploaded.
					Utils.Log(Utils.LogType.Warning, "Warning: Could not load as save format is out of date. Found version "  + saveException.saveFormatVersionFound + ", require version " + saveException.saveFormatVersionRequired + ".");

                    if (Analytics.Instance != null)
                    {
                        Analytics.changeScreen ("Save Game Discarded (File Format Change)");
                    }
                }
				catch(Exception e)
				{
					Utils.Log(Utils.LogType.Error, "Error loading from location " + saveLocation + " error: " + e);

                    if (Analytics.Instance != null)
                    {
                        Analytics.changeScreen ("Save Game Load Failure");
                    }

                    // In debug we just want to have the exception passed on!
                    if (Debug.isDebugBuild)
                    {
                        // Debug builds rethrow here, so the upload and fallback below run only in
                        // non-debug builds.
                        throw;
                    }

					// UploadFailedSaveDataToParse reads the failed save's bytes synchronously
					// before starting any upload, so RevertSave can delete the entry straight
					// after.
					UploadFailedSaveDataToParse(saveLocation, e);

                    Utils.Log("Reverting to previous save...");
                    RevertSave();
                    Utils.Log("Try loading previous save...");
                    // Retries recursively. Each failed attempt deletes the newest save, so the
                    // chain ends at a save that loads, at an out-of-date format, or when no save
                    // remains.
                    wasSuccessful = Load();
                }
            }
            else
            {
                Utils.Log("No save file present.");
            }

			return wasSuccessful;
        }

        public void Reload(ReloadFlags reloadFlags)
        {
            gameController.ReloadGame (reloadFlags);
        }

        public void Restart()
        {
            // This overload passes 0 as the reload flags.
            gameController.RestartGame(0);
        }

        public void Restart(ReloadFlags reloadFlags)
        {
            gameController.RestartGame(reloadFlags);
        }

        public void Exit()
        {
            gameController.ExitGame();
        }

        /// <summary>
        /// Combines the location with its stored description, as "location (description)". A null
        /// location gives "No save".
        /// </summary>
        string GetSaveDescription(string saveLocation)
        {
            if (saveLocation != null)
            {
                return saveLocation + " (" + Utils.Save.DoLoadDescriptionFromUserData(saveLocation) + ")";
            }
            else
            {
                return "No save";
            }
        }
        
        public string GetSettingsMenuSaveDescription()
        {
			// Returns only the stored description, without the location.
			if (latestSaveLocation != null)
			{
				return Utils.Save.DoLoadDescriptionFromUserData(latestSaveLocation);
			}
			else
			{
				return "No save";
			}
		}
        
        /// <summary>
        /// Deletes the last available save game.
        /// </summary>
        public void DeleteSave()
        {
            // Removes every numbered save entry, then resets the cache and drops any pending save
            // so Update does not immediately write a new one.
            Utils.Log("Deleting save game");

            Utils.UserData.DisableAutoFlush();
            
            foreach (var saveLocation in saveGameLocations)
            {
                DeleteSaveAtLocation(saveLocation);
            }

            Utils.UserData.ResumeAutoFlush();

            _latestSaveIndex = -1;
            _needsSave = false;
        }

        void DeleteSaveAtLocation(string currSaveLocation)
        {
            Utils.UserData.RemoveEntry(currSaveLocation);
        }

        /// <summary>
        /// Deletes the newest save, then steps the cached index down until an existing entry is
        /// found or the index reaches 0. For example, with saves 3 and 5, Save5 is removed, 4 is
        /// missing, and the index stops at 3. At 0 it stops even if Save0 is missing, and Load's
        /// existence check then treats that as no save.
        /// </summary>
        public void RevertSave()
        {
            if (latestSaveLocation != null)
            {
                Utils.Log("Reverting save to previous...");
                
                DeleteSaveAtLocation(latestSaveLocation);

                while(_latestSaveIndex > 0 && !Utils.UserData.Exists(latestSaveLocation))
                {
                    _latestSaveIndex--;
                }
            }
            else
            {
                Utils.Log("Cannot revert save as there are no saves.");
            }

            Utils.Log ("Reverted to: " + GetSaveDescription(latestSaveLocation));
        }

        public void InjectFeedbackUploadedSave(string saveRefId)
        {
            InjectSaveFromUploadAndRestartGame("FeedbackSaveUpload", saveRefId);
        }

        public void InjectFailedLoadUploadedSave(string saveRefId)
        {
            InjectSaveFromUploadAndRestartGame("LoadFailure", saveRefId);
        }

		/// <summary>
		/// Fetches an uploaded save of the given Parse class by object id and downloads its
		/// SaveData file on a worker thread. Then, on the main thread, it replaces every local save
		/// and reloads. Saves are disabled first so no autosave can write in between. After
		/// DeleteSave resets the index, nextSaveLocation rescans, finds nothing and yields
		/// Save0.bson, so the injected data becomes the only and latest save.
		/// </summary>
		void InjectSaveFromUploadAndRestartGame(string uploadObjectClassName, string saveRefId)
        {
            // Stop saves completely at this point.
            _savesAreDisabled = true;

            Task.Run(()=>
            {
                ParseObject.GetQuery(uploadObjectClassName).GetAsync(saveRefId).ContinueWith(task1 =>
                {
                    if(task1.IsCompletedSuccessfully)
                    {
                        var result = task1.Result;
                        if(result != null)
                        {
                            Utils.Log("Inject Save: Uploaded ParseObject (" + uploadObjectClassName + ") found.");

                            var saveDataObject = result["SaveData"];

                            var saveFile = saveDataObject as ParseFile;
                            if(saveFile != null)
                            {
                                byte[] saveData = null;

                                using(var wc = new WebClient())
                                {
                                    // The blocking download runs on the worker thread; the
                                    // user-data and reload work below is moved to the main thread.
                                    saveData = wc.DownloadData(saveFile.Url);
                                }

                                Utils.Log ("Inject Save: Parse save downloaded.");

                                Task.RunInMainThread(()=>
                                {
                                    Utils.Log("Inject Save: Deleting any previous save data...");
                                    DeleteSave();

                                    Utils.Log ("Inject Save: Writing downloaded save data...");
                                    Utils.UserData.WriteBytes(nextSaveLocation, saveData);

                                    Utils.Log ("Inject Save: Reloading Game with injected save data...");

                                    // Also remove the upload abilities as we've now both uploaded this and are in a downloaded mode.
                                    Reload(ReloadFlags.DisableMultiplayerUploads);
                                });
                            }
                            else
                            {
                                Utils.Log(Utils.LogType.Warning, "Inject Save: Failed, found object (" + saveRefId + ") does not have a \"SaveData\" key?");
                                return;
                            }
                        }
                        else
                        {
                            Utils.Log(Utils.LogType.Warning, "Inject Save: Could not get FeedbackSaveUpload with ID " + saveRefId + " from Parse (save not found?)");
                            return;
                        }
                    }
                    else
                    {
                        Utils.Log(Utils.LogType.Warning, "Inject Save: Could not get FeedbackSaveUpload with ID " + saveRefId + " from Parse (query failed?)");
                    }
                });
            });
        }

        /// <summary>
        /// Raw bytes of the newest save entry.
        /// </summary>
        public byte[] latestSaveData
        {
            get
            {
                return Utils.UserData.ReadBytes(latestSaveLocation);
            }
        }

        #endregion

        #region Unity

        /// <summary>
        /// Reads the stats with 0 as the default, looks up sibling and child components, and
        /// registers the story actions and save-triggering events. The "pay" action reads player
        /// each time it runs, so it follows the instances that RecreatePlayer creates.
        /// </summary>
        void Awake()
        {
			numberOfCompletions = Utils.UserData.ReadInt(numberOfCompletionsUserDataLocation, 0);
            numberOfWins = Utils.UserData.ReadInt(numberOfWinsUserDataLocation, 0);

            _story = GetComponent<Story>();
            // The story's "pay" action pays its pounds into the player's money (a loan, a bank's funds).
            _story.RegisterForAction("pay", arguments => player.GainMoney(MoneyValue.ForPounds(System.Convert.ToInt64(arguments["pounds"]))));
            // Re-raises the story's incident report as a DynamicEvent of the same name and passes
            // its arguments on.
            _story.RegisterForAction("StoryReportedIncident", arguments => DynamicEvent.Raise("StoryReportedIncident", arguments));
            _globeController = GetComponent<GlobeController>();
            var globeCameraObject = gameObject.FindChildWithName("GlobeCamera");
            _globeCameraControls = globeCameraObject.GetComponent<GlobeCameraControls>();
            _globeControls = GetComponent<GlobeControls>();
			_gameAudio = gameObject.FindChildWithName("Audio").GetComponent<GameAudio>();
            _gameController = GetComponent<GameController> ();
            _storeWrapper = GetComponent<StoreWrapper> ();

            // A change of player state or of the inventory requests a save.
            SetSaveEvents(new List<string> 
            {
				"PlayerChangedState",
                "PlayerInventoryModified",
            });
        }

		/// <summary>
		/// Event listeners are added here rather than in Awake. Multiplayer login starts only when
		/// the feature flag is on and no Testomatic run is active.
		/// </summary>
		void Start()
		{
			SetUpGameEvents();

            if (Constants.kEnableMultiplayer)
            {
                if (Utils.Testomatic.isRunningTests)
                {
                    Utils.Log ("Disabling multiplayer features as Testomatic tests are in progress.");
                }
                else
                {
                    multiplayerData.InitiateLogin();
                }
			}
		}

		/// <summary>
		/// Detaches every listener this component added.
		/// </summary>
		void OnDestroy()
		{
			ClearEvents();
		}

        /// <summary>
        /// Per-frame polling: writes any pending save, syncs effective focus from the raw value,
        /// creates the upload trigger once login allows it, and advances the two onboarding flags.
        /// </summary>
        void Update()
        {
            if (_needsSave)
            {
                _needsSave = false;
                Save();
            }

            // The setter runs every frame while the raw value is false but focus is forced on; it
            // acts only on a real change.
            if(applicationHasFocus != _backendApplicationHasFocus)
            {
                applicationHasFocus = _backendApplicationHasFocus;
            }

            if(_parseSaveUploadTrigger == null)
            {
                CreateParseSaveUploadTrigger();
            }

            // Each flag is set only once. The second also needs the route demonstration to have
            // ended; it then slows the camera controls to 0.25 and shows them after a delay of
            // 1.5.
            if(!hasBegunGameAndVisitedMarketAndZoomedOut && CheckIfHasBegunGameAndVisitedMarketAndZoomedOut())
            {
                hasBegunGameAndVisitedMarketAndZoomedOut = true;
            }

            if(!hasBegunGameAndVisitedMarketAndZoomedOutAndFinishedDisplayingRoutes && hasBegunGameAndVisitedMarketAndZoomedOut && !globeController.journeyRevealController.routeDemonstrationIsActive)
            {
                hasBegunGameAndVisitedMarketAndZoomedOutAndFinishedDisplayingRoutes = true;
                GameViews.Static.cameraControlsView.speed = 0.25f;
                CoroutineHelper.Delay(()=>
                {
					GameViews.Static.cameraControlsView.resetSpeedOnFullyShown = true;
                    gameController.ShowCameraControls();
                }, 1.5f);
            }
        }

        void OnApplicationFocus(bool hasFocus)
        {
			_backendApplicationHasFocus = hasFocus;
        }

        /// <summary>
        /// Returns true once the clock's hours exceed 44 (11 * 4). It also returns true once the
        /// game has begun and the player is either away from London, or in London with
        /// firstMarketVisit set and the camera not in Zoomed mode.
        /// </summary>
        bool CheckIfHasBegunGameAndVisitedMarketAndZoomedOut()
        {
			// Failsafe - if we're really into the game don't require the conditions to show!
			if(clock.currentTime.hours > 11 * 4)
			{
				return true;
			}

            if (hasBegunGame)
            {
                if (player.currentCity == null || !player.currentCity.isLondon)
                {
                    return true;
                }

                if (globeCameraControls.mode != GlobeCameraControls.Mode.Zoomed && player.firstMarketVisit)
                {
                    return true;
                }
            }

            return false;
        }

        void CreateParseSaveUploadTrigger()
        {
            // The trigger stays null until multiplayer and Parse saving are both enabled and the
            // player is logged in, so Update retries every frame. An uploads-disabled state set
            // earlier is applied to the new trigger here.
            if(_parseSaveUploadTrigger == null 
               && Constants.kEnableMultiplayer 
               && GameData.Multiplayer.Constants.kEnableSaveToParse 
               && multiplayerData.isLoggedIn)
            {
				_parseSaveUploadTrigger = new GameObject("ParseSaveUploadTrigger").AddComponent<ParseSaveUploadTrigger>();
				// Parented under this object so it lives alongside the game.
				_parseSaveUploadTrigger.transform.SetParentKeepingLocalTransform(gameObject.transform);
                
                if(_multiplayerUploadsDisabled)
                {
                    _parseSaveUploadTrigger.DisableUploads();
                }
            }
        }

        /// <summary>
        /// Lazy accessor used by Reset. It can still return null when the creation conditions are
        /// not met.
        /// </summary>
        ParseSaveUploadTrigger parseSaveUploadTrigger
        {
            get
            {
                if(_parseSaveUploadTrigger == null)
                {
                    CreateParseSaveUploadTrigger();
                }
                
                return _parseSaveUploadTrigger;
            }
        }

        /// <summary>
        /// Replaces the player: destroys the old instance's GameObject, instantiates playerPrefab,
        /// makes the new player the story's variable observer, parents it under this object, then
        /// raises PlayerCreated.
        /// </summary>
        void RecreatePlayer()
        {
            if(_player != null)
            {
                UnityEngine.Object.Destroy(_player.gameObject);
            }
            
            _player = UnityEngine.Object.Instantiate(playerPrefab).GetComponent<Player.Player>();
            _story.state.storyVariableObserver = _player;
            _player.transform.parent = transform;

			DynamicEvent.Raise("PlayerCreated");
        }

        /// <summary>
        /// Uploads in two steps. The bytes are read now and the file is saved to Parse. Only if
        /// that succeeds is a LoadFailure object created, holding the exception text and the file
        /// under SaveData. That is the same class and key that InjectFailedLoadUploadedSave reads
        /// back.
        /// </summary>
        void UploadFailedSaveDataToParse(string loadLocation, Exception e)
        {
            var data = Utils.UserData.ReadBytes(loadLocation);

            Utils.Log("Uploading failed savegame (" + data.Length + " bytes) to Parse for analysis (asynchronously)...");

            ParseFile file = new ParseFile("SaveStateLoadFailure.data", data);
            System.Threading.Tasks.Task fileSavedTask = file.SaveAsync();

            // Would be nice to chain on the above, but we can't currently use C#5 due to .NET 3.5 (Unity)
            fileSavedTask.ContinueWith(task =>
            {
                if(task.IsCompletedSuccessfully)
                {
                    Utils.Log("Uploading load failure report to Parse for analysis...");

                    ParseObject result = ParseObject.Create("LoadFailure");
                    result.ACL = ParseHelpers.defaultACL;
                    result["Description"] = "Exception: " + e;
                    result["SaveData"] = file;
                    result.SaveAsync().ContinueWith(task2 =>
                    {
                        if(task2.IsCompletedSuccessfully)
                        {
                            Utils.Log("Finished uploading load failure report to Parse.");
                        }
                        else
                        {
                            Utils.Log(Utils.LogType.Warning, "Could not upload load failure report to Parse.");
                        }
                    });
                }
                else
                {
                    Utils.Log(Utils.LogType.Warning, "Could not upload save to Parse");
                }
            });
        }

        #endregion Unity

        #region Properties

        /// <summary>
        /// Null when no globe view is registered.
        /// </summary>
        static IJourneyManager journeyManager
        {
            get
            {
                return GameViews.Static.globeView == null ? null : GameViews.Static.globeView.journeyManager;
            }
        }

        /// <summary>
        /// These accessors read the shared GameData and GameViews registries on every call instead
        /// of caching them.
        /// </summary>
        static IMultiplayerData multiplayerData
        {
            get
            {
                return GameData.Static.multiplayerData;
            }
        }

        static IMutableClock clock
        {
            get
            {
                return GameData.Static.clock;
            }
        }

        static IGameRandom random
        {
            get
            {
                return GameData.Static.random;
            }
        }

        IGameData gameData
        {
            get
            {
                return GameData.Static.gameData;
            }
        }

        IGlobeView globeView
        {
            get
            {
                return GameViews.Static.globeView;
            }
        }

        #endregion Properties
    }
}

using System.Collections;
using GameData.Clues;
using GameData.Multiplayer;
using GameResources.MapData;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// On the Game object: the flow between screens. On start it loads the latest save, or sets up
    /// a new trip whose intro shows while the globe spins; once the trip begins, saving is allowed
    /// and the game's screens come up. It reloads, restarts and exits the game, opens and closes
    /// the screens the views ask for, and shows the overview when the trip is completed, after
    /// which the next trip begins.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Seconds the intro shows before the trip begins.
        /// </summary>
        public float introTime = 4f;

        // A reload builds the scene again: these carry the request, and the debug seed chosen for
        // the runs to come, to the next controller.
        static ReloadFlags _reloadFlags;
        static bool _restart;
        static int _fixedSeedIndex = -1;

        bool _reloadRequested;
        DynamicEventHelper _eventHelper = new DynamicEventHelper();

        public bool storyIsInProgress
        {
            get { return GameViews.Static.storyView.isShown || GameViews.Static.storyView.hasStory; }
        }

        public void ShowCameraControls()
        {
            GameViews.Static.cameraControlsView.Show();
        }

        public void ShowSettingsView()
        {
            GameViews.Static.settingsView.Show();
        }

        public void HideSettingsView()
        {
            GameViews.Static.settingsView.Hide();
        }

        public void ShowOverviewInShareMode()
        {
            GameViews.Static.overviewView.OpenInShareMode();
        }

        /// <summary>
        /// After a completed trip, the next trip begins once the overview is hidden.
        /// </summary>
        public void HideOverview()
        {
            GameViews.Static.overviewView.HideAndThenDoAction(() =>
            {
                if (game.epilogueActive)
                {
                    RestartGame(ReloadFlags.IncrementRandomSeed);
                }
            });
        }

        /// <summary>
        /// Builds the scene again at the end of the frame, which loads the latest save.
        /// </summary>
        public void ReloadGame(ReloadFlags reloadFlags)
        {
            _reloadFlags = reloadFlags;
            _fixedSeedIndex = GameData.Static.random.debugFixedSeedIndex;
            // The seed changes before the new scene is built, whose parts read it as they wake.
            if ((reloadFlags & ReloadFlags.ResetRandomSeed) != 0)
            {
                GameData.Static.random.seedIndex = 0;
            }
            if ((reloadFlags & ReloadFlags.IncrementRandomSeed) != 0)
            {
                GameData.Static.random.StartNewSeed();
            }
            _reloadRequested = true;
        }

        /// <summary>
        /// Builds the scene again with a new trip.
        /// </summary>
        public void RestartGame(ReloadFlags reloadFlags)
        {
            _restart = true;
            ReloadGame(reloadFlags);
        }

        public void ExitGame()
        {
            Application.Quit();
        }

        void Awake()
        {
            _eventHelper.AddListener(Constants.kEvent_GameCompleted, (source, args) =>
            {
                game.epilogueActive = true;
                GameViews.Static.overviewView.OpenInGameCompleteMode();
            });
            _eventHelper.AddListener("DepartureViewControllerRequestedClose", (source, args) => GameViews.Static.departureView.Hide());
            _eventHelper.AddListener("DepartureViewControllerRequestedOpenLuggage", (source, args) => GameViews.Static.marketAndLuggageView.ShowLuggageView());
            _eventHelper.AddListener("BottomNavLuggageChosen", (source, args) =>
            {
                if (GameViews.Static.marketAndLuggageView.isShown)
                    GameViews.Static.marketAndLuggageView.Hide();
                else
                    GameViews.Static.marketAndLuggageView.ShowLuggageView();
            });
            _eventHelper.AddListener("MarketRequestedClose", (source, args) => GameViews.Static.marketAndLuggageView.Hide());
            _eventHelper.AddListener("InfoCardTappedClue", (source, args) => game.globeController.SelectCity(((Clue)args.data["clue"]).city));
            _eventHelper.AddListener("InfoCardChoseEmbarkOnJourney", (source, args) =>
            {
                GameViews.Static.departureView.journey = (IJourneyInfo)args.data["journey"];
                GameViews.Static.departureView.Show();
            });
            _eventHelper.AddListener("InfoCardTappedGhost", (source, args) => game.globeController.selectedGhost = (Ghost)args.data["ghost"]);
            _eventHelper.AddListener("GlobeMultiplayerPlayerClickedOnGhostView", (source, args) => game.globeController.DeselectCity());
            // The players, the local completed trips among them, are read once the trip has begun.
            _eventHelper.AddListener("MultiplayerPlayersUpdated", (source, args) =>
            {
                game.globeController.previousRouteGhost = game.previousRouteGhost;
                game.globeController.MarkJourneyAppearanceDirty();
            });
        }

        void OnDestroy()
        {
            _eventHelper.RemoveAllListeners();
        }

        void Start()
        {
            ReloadFlags flags = _reloadFlags;
            bool restart = _restart;
            _reloadFlags = 0;
            _restart = false;

            // The store keeps the stats and achievements that a completed trip updates.
            game.store.InitAndBeginValidation();

            GameData.Static.random.debugFixedSeedIndex = _fixedSeedIndex;

            if (!restart && game.Load())
            {
                game.globeController.journeyRevealController.RevealVisibleJourneysImmediately();
                BeginTrip(false);
            }
            else
            {
                game.SetupNewTrip();
                if ((flags & ReloadFlags.SkipPrologue) != 0)
                {
                    BeginTrip(true);
                }
                else
                {
                    StartCoroutine(ShowIntro());
                }
            }

            // After the load, which restores the save's own setting.
            if ((flags & ReloadFlags.DisableMultiplayerUploads) != 0)
            {
                game.DisableMultiplayerUploads();
            }
        }

        void LateUpdate()
        {
            if (_reloadRequested)
            {
                Application.LoadLevel("Game");
            }
        }

        IEnumerator ShowIntro()
        {
            GameViews.Static.introView.Show();
            yield return new WaitForSeconds(introTime);
            GameViews.Static.introView.HideAndThenDoAction(() => BeginTrip(true));
        }

        /// <summary>
        /// Ends the prologue, allows saving (a new trip is saved at once) and shows the game's
        /// screens; a loaded trip starts zoomed on the player.
        /// </summary>
        void BeginTrip(bool isNewTrip)
        {
            game.prologueActive = false;
            game.safeToSave = true;
            if (isNewTrip)
            {
                game.SetNeedsSave();
            }
            else
            {
                game.globeControls.FocusOnPlayer();
            }

            GameViews.Static.bottomNavView.Show();
            GameViews.Static.cloudView.Show();
            GameViews.Static.settingsView.showSettingsCog = true;
            GameViews.Static.overviewView.showOverviewButton = true;
            GameViews.Static.screenshotView.showScreenshotButton = true;
        }

        static IGame game { get { return GameData.Static.game; } }
    }
}

// Host: builds the Game object: the session (Game, Story), the globe's controller, controls and journey
// reveals, the flow between screens, the store, the user's input, the globe camera and the audio.
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        static partial void BuildGame(GameObject game)
        {
            var camera = NewChild(game, "GlobeCamera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var cameraControls = camera.AddComponent<Game.GlobeCameraControls>();
            // The settings' invert-zoom toggle finds the camera when it wakes, which is when the settings subview
            // first opens; the reader needs it at start, so it is handed over as a scene reference.
            viewsRoot.GetComponentInChildren<GameViews.Settings.PlayerPrefsReader>(true).invertCameraZoomToggle.globeCameraControls = cameraControls;

            var audio = NewChild(game, "Audio");
            audio.AddComponent<Game.Audio.GameAudio>();
            var sfx = NewChild(audio, "SFX");
            sfx.AddComponent<AudioSource>();
            sfx.AddComponent<Game.Audio.SFXController>();
            var music = NewChild(audio, "Music");
            music.AddComponent<AudioSource>();
            music.AddComponent<Game.Audio.MusicController>();

            AddStory(game);
            var session = game.AddComponent<Game.Game>();
            session.playerPrefab = BuildPlayerPrefab().transform;
            gameDataRoot.GetComponent<GameData.GameData>()._game.Result = session;

            var globeController = game.AddComponent<Game.GlobeController>();
            Transform globeView = viewsRoot.transform.Find("GlobeView");
            globeController._globeView = new GameViews.Globe.IGlobeViewContainer();
            globeController._globeView.Result = globeView.GetComponent<GameViews.Globe.GlobeView>();
            globeController.globe = globeView.Find("3D/Earth").gameObject;
            globeController.cursorPrefab = BuildCursorPrefab();

            game.AddComponent<Game.JourneyRevealController>();
            game.AddComponent<Game.GlobeControls>();
            game.AddComponent<StoreWrapper>();
            game.AddComponent<Game.UserInput.UserInput>();
            NewChild(game, "EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            game.AddComponent<Game.GameController>();
        }

        /// <summary>The ring around the selected city.</summary>
        static CursorRing BuildCursorPrefab()
        {
            var cursor = NewPrefab("CursorRing");
            NewChild(cursor, "Ring").AddComponent<SpriteRenderer>();
            var ring = cursor.AddComponent<CursorRing>();
            ring.normalColor = Color.white;
            ring.hoveredColor = new Color(1f, 1f, 0f);
            return ring;
        }
    }
}

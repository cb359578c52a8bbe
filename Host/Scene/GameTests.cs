// Host: the scene of the test components that need the game: the game's scene, with the globe's test helpers (they
// start the clock and reveal every journey), the helper that opens the settings, and the tests beside what they check.
using GameViews.Globe;
using GameViews.Globe.Test;
using GameViews.Settings;
using GameViews.Settings.Test;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        /// <summary>The game's scene and, under "GameTests", the test components and helpers that need it.</summary>
        public static void BuildGameTestScene()
        {
            BuildGameScene();
            var root = NewInactive("GameTests");
            NewChild(root, "GlobeTestStartClock").AddComponent<GlobeTestStartClock>();
            var globeTest = NewChild(root, "GlobeView_Tests").AddComponent<GlobeView_Tests>();
            globeTest._clock = new GameData.IMutableClockContainer { Result = gameDataRoot.GetComponent<GameData.Clock>() };
            var discover = NewChild(root, "GlobeTestDiscoverJourneys").AddComponent<GlobeTestDiscoverJourneys>();
            discover._globeView = new IGlobeViewContainer { Result = viewsRoot.transform.Find("GlobeView").GetComponent<GlobeView>() };
            NewChild(root, "ShowOnStart").AddComponent<ShowOnStart>().settingsView = viewsRoot.transform.Find("SettingsView/SettingsView").GetComponent<SettingsView>();
            // The story's test sits on the game's own Story.
            gameRoot.AddComponent<Teltedor.Test.Teltedor_Test>();
            root.SetActive(true);
        }
    }
}

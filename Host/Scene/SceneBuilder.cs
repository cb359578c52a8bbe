// Host: builds in code the objects that the game's scene and prefabs would hold in the engine.
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Each part of the scene is built by its own file in Host/Scene (a partial method each).
    /// Every object is built inactive and the roots are activated at the end, in order, so that
    /// the lookups made in Awake/OnEnable find the whole tree, as a loaded scene would.
    /// </summary>
    public static partial class SceneBuilder
    {
        public static GameObject gameDataRoot;
        public static GameObject viewsRoot;
        public static GameObject gameRoot;

        /// <summary>The game's scene: GameData (with Multiplayer and Resources), GameViews, Game.</summary>
        public static void BuildGameScene()
        {
            gameDataRoot = NewInactive("GameData");
            viewsRoot = NewInactive("GameViews");
            gameRoot = NewInactive("Game");

            BuildResources(gameDataRoot);
            BuildGameData(gameDataRoot);
            BuildMultiplayer(gameDataRoot);
            BuildGlobe(gameRoot, viewsRoot);
            BuildPanels(viewsRoot);
            BuildStoryViews(viewsRoot);
            BuildOverviewAndSettings(viewsRoot);
            BuildDebug(gameRoot, viewsRoot);
            BuildGame(gameRoot);

            gameDataRoot.SetActive(true);
            viewsRoot.SetActive(true);
            gameRoot.SetActive(true);
        }

        /// <summary>The scene of the unit-test components, which need nothing of the game.</summary>
        public static void BuildUnitTestScene()
        {
            var root = NewInactive("UnitTests");
            BuildUnitTests(root);
            root.SetActive(true);
        }

        public static GameObject NewInactive(string name, GameObject parent = null)
        {
            var obj = new GameObject(name);
            obj.SetActive(false);
            if (parent != null)
                obj.transform.SetParent(parent.transform, false);
            return obj;
        }

        public static GameObject NewChild(GameObject parent, string name)
        {
            var obj = new GameObject(name);
            obj.transform.SetParent(parent.transform, false);
            return obj;
        }

        static partial void BuildResources(GameObject gameData);
        static partial void BuildGameData(GameObject gameData);
        static partial void BuildMultiplayer(GameObject gameData);
        static partial void BuildGlobe(GameObject game, GameObject views);
        static partial void BuildPanels(GameObject views);
        static partial void BuildStoryViews(GameObject views);
        static partial void BuildOverviewAndSettings(GameObject views);
        static partial void BuildDebug(GameObject game, GameObject views);
        static partial void BuildGame(GameObject game);
        static partial void BuildUnitTests(GameObject root);
    }
}

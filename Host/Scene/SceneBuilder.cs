// Host: builds in code the objects that the game's scene and prefabs would hold in the engine.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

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

        static GameObject prefabs;

        /// <summary>A prefab: an active object under an inactive holder kept out of the scene, so its copies run.</summary>
        public static GameObject NewPrefab(string name)
        {
            if (prefabs == null)
                prefabs = NewInactive("Prefabs");
            return NewChild(prefabs, name);
        }

        /// <summary>A prefab of a UI element of the given size.</summary>
        public static GameObject NewUIPrefab(string name, float width, float height)
        {
            var prefab = NewPrefab(name);
            prefab.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            return prefab;
        }

        /// <summary>A screen-overlay canvas.</summary>
        public static GameObject NewCanvas(GameObject parent, string name)
        {
            var canvas = NewStretch(parent, name);
            canvas.AddComponent<Canvas>();
            return canvas;
        }

        /// <summary>A rectangle that fills its parent's.</summary>
        public static GameObject NewStretch(GameObject parent, string name)
        {
            var obj = NewChild(parent, name);
            var rect = obj.AddComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            return obj;
        }

        /// <summary>A rectangle of the given size, its centre at (x, y) from its parent's centre.</summary>
        public static GameObject NewRect(GameObject parent, string name, float x, float y, float width, float height)
        {
            var obj = NewChild(parent, name);
            var rect = obj.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(width, height);
            rect.localPosition = new Vector3(x, y, 0f);
            return obj;
        }

        /// <summary>A button of the given size at (x, y) that calls onClick, as the scene wires it.</summary>
        public static Button NewButton(GameObject parent, string name, UnityAction onClick, float x, float y, float width, float height)
        {
            return NewButtonOn(NewRect(parent, name, x, y, width, height), onClick);
        }

        /// <summary>Makes the object a button that calls onClick (if any), as the scene wires it.</summary>
        public static Button NewButtonOn(GameObject obj, UnityAction onClick)
        {
            (obj.GetComponent<Image>() ?? obj.AddComponent<Image>()).raycastTarget = true;
            var button = obj.AddComponent<Button>();
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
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

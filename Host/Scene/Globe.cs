// Host: builds the globe's views under GameViews: the globe (GlobeView: "3D" with the cities, journeys, other
// players' ghosts and incidents, the player's dot and the earth, and the "UICanvas" their labels stand on, seen by
// its own camera), the cloud menu (CloudView) and the camera buttons (CameraControlsView), with the prefabs they
// copy; also the GameViews object's own component, which finds the views. Art is blank.
using GameData;
using GameData.Journeys.Impl;
using GameResources.MapData;
using GameViews.CameraControls;
using GameViews.Cloud;
using GameViews.Globe;
using GameViews.Globe.Impl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneBuilder
    {
        static partial void BuildGlobe(GameObject game, GameObject views)
        {
            if (views.GetComponent<GameViews.GameViews>() == null)
                views.AddComponent<GameViews.GameViews>();
            // The globe view is built first, then the cloud menu, then the camera buttons; each
            // adds its own child under the GameViews object.
            GlobeGlobeView(views);
            GlobeCloudView(views);
            GlobeCameraControlsView(views);
        }

        #region Globe

        static void GlobeGlobeView(GameObject views)
        {
            // The "GlobeView" child holds the labels' canvas, its camera, and the "3D" tree with
            // the earth, cities, journeys, other players and the player's dot.
            var root = NewChild(views, "GlobeView");
            root.AddComponent<GlobeView>();

            // The labels' canvas: its camera puts the canvas in front of it, where the cities' labels face it.
            var uiCanvasObject = NewStretch(root, "UICanvas");
            var uiCanvas = uiCanvasObject.AddComponent<Canvas>();
            uiCanvasObject.AddComponent<Animator>();
            var uiCamera = NewChild(root, "Globe UI Camera").AddComponent<Camera>();
            uiCamera.orthographic = true;
            // With an orthographic size of half the screen height and the camera set at the
            // screen's centre, it sees one world unit per pixel. On a 1920 by 1080 screen the size
            // is 540 and the camera stands at (960, 540), so it sees y from 0 to 1080.
            // Screen.width and Screen.height are read once, when the scene is built.
            uiCamera.orthographicSize = Screen.height * 0.5f;
            uiCamera.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            // Because this canvas is ScreenSpaceCamera with its own camera, Program.MouseDownAt
            // maps the labels' positions to the screen through this camera, not through
            // Camera.main.
            uiCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            uiCanvas.worldCamera = uiCamera;

            var threeD = NewChild(root, "3D");
            var earth = NewChild(threeD, "Earth");
            // A unit sphere collider gives physics ray casts something to hit on the earth.
            earth.AddComponent<SphereCollider>().radius = 1f;
            earth.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            earth.AddComponent<GradientMapShaderParamUpdateOnUpdate>();
            var gradientMap = earth.AddComponent<GradientMap>();
            // Three blank gradient entries, named default, cool and overview, each with its own 4
            // by 64 texture.
            gradientMap.baseGradientMaps = new[] { GlobeGradient("default"), GlobeGradient("cool"), GlobeGradient("overview") };
            gradientMap.prioritisedLayerUsageNames = new[] { "RegionBase", "RegionBlend", "CustomExternal" };

            // Map data comes from the game data object's "Resources" child, so BuildResources must
            // already have run. If that child is missing, Find returns null and GetComponent
            // throws.
            MapData mapData = gameDataRoot.transform.Find("Resources").GetComponent<MapData>();
            Clock clock = gameDataRoot.GetComponent<Clock>();

            // The cities and the journeys share one MapData, one GradientMap and one Clock.
            var cityManager = NewChild(threeD, "Cities").AddComponent<CityManager>();
            cityManager._mapData = new IMapDataContainer();
            cityManager._mapData.Result = mapData;
            cityManager.gradientMap = gradientMap;
            cityManager.gameClock = clock;
            cityManager.cityPrefab = GlobeCityPrefab().transform;

            var journeys = NewChild(threeD, "Journeys");
            // CustomJourneyManager and JourneyManager sit on the same "Journeys" object.
            journeys.AddComponent<CustomJourneyManager>();
            var journeyManager = journeys.AddComponent<JourneyManager>();
            journeyManager._mapData = new IMapDataContainer();
            journeyManager._mapData.Result = mapData;
            journeyManager.gradientMap = gradientMap;
            journeyManager.gameClock = clock;
            journeyManager.earthTransform = earth.transform;
            // The journey prefab is a bare object that carries only the Journey component.
            journeyManager.journeyPrefab = NewPrefab("Journey").AddComponent<Journey>().transform;
            journeyManager.journeyCostIconPrefab = GlobeCostIconPrefab();

            var multiplayer = NewChild(threeD, "Multiplayer");
            // Incidents and ghosts both get the canvas object and the earth's transform. Their
            // prefab views are built as UI, to stand on the labels' canvas.
            var incidents = multiplayer.AddComponent<IncidentDisplayTrigger>();
            incidents.uiCanvas = uiCanvasObject;
            incidents.earthTransform = earth.transform;
            incidents.incidentViewPrefab = GlobeIncidentPrefab();
            var ghosts = multiplayer.AddComponent<GhostsView>();
            ghosts.uiCanvas = uiCanvasObject;
            ghosts.earthTransform = earth.transform;
            ghosts.ghostViewPrefab = GlobeGhostPrefab();
            multiplayer.AddComponent<MultiplayerManager>();

            var player = NewChild(threeD, "Player");
            NewChild(player, "Dot").AddComponent<SpriteRenderer>();
            var playerDot = player.AddComponent<PlayerDot>();
            playerDot.transportIconPrefab = GlobeTransportIconPrefab();
            // The player's dot takes the Canvas component, not its object, as the place for its
            // transport icon.
            playerDot.transportIconCanvas = uiCanvas;
        }

        /// <summary>
        /// Builds a named gradient entry with a fresh blank 4 by 64 texture.
        /// </summary>
        static GradientMap.GradientMapEntry GlobeGradient(string name)
        {
            return new GradientMap.GradientMapEntry { name = name, gradientMap = new Texture2D(4, 64) };
        }

        /// <summary>A city: its dot, its landmark picture, and the label prefab it puts on the globe's canvas.</summary>
        static City GlobeCityPrefab()
        {
            // The city prefab is a template, and CityManager makes its copies.
            var prefab = NewPrefab("City");
            var city = prefab.AddComponent<City>();

            var dot = NewChild(prefab, "Dot");
            dot.AddComponent<SpriteRenderer>();
            var cityDot = dot.AddComponent<CityDot>();
            cityDot.originalLocalScale = Vector3.one;
            // Each dot state gets its own blank 16 by 16 sprite. The normal colour is white at 60
            // percent alpha, so unmarked cities stay faint.
            cityDot.dot_Normal = GlobeSprite();
            cityDot.dot_AvailableDestination = GlobeSprite();
            cityDot.dot_CurrentLocation = GlobeSprite();
            cityDot.dot_HasClue = GlobeSprite();
            cityDot.dot_normalColour = new Color(1f, 1f, 1f, 0.6f);
            cityDot.dot_availableDestinationColour = Color.green;
            cityDot.dot_currentLocationColour = new Color(1f, 0.92f, 0.016f);
            cityDot.dot_hasClueColour = new Color(0f, 1f, 1f);

            var image = NewChild(prefab, "CityImage");
            image.AddComponent<Animator>();
            image.AddComponent<CityLandmarkImage>();
            // The offsets are nested three deep, with the sprite at the innermost child. It moves
            // with every level above it, as in the LandmarkTester's chain in BuildTesters.
            var aspectOffset = NewChild(image, "WithAspectOffset");
            // The aspect offset updater points back at the City on this same prefab.
            aspectOffset.AddComponent<CityImageAspectOffsetUpdater>().city = city;
            var pivotOffset = NewChild(aspectOffset, "WithPivotOffset");
            pivotOffset.AddComponent<CityImagePivotOffsetUpdater>();
            NewChild(pivotOffset, "WithCustomOffset").AddComponent<SpriteRenderer>();

            var text = NewUIPrefab("CityText", 200, 60);
            text.AddComponent<CityText>();
            // The name label sits 10 units above the centre of a 200 by 60 block, and the info
            // label 10 units below it.
            GlobeText(text, "NameText", 0, 10, 200, 24);
            GlobeText(text, "InfoText", 0, -10, 200, 24);
            // The cast relies on NewUIPrefab giving the object a RectTransform; any other
            // transform would throw InvalidCastException here.
            city.cityTextPrefab = (RectTransform)text.transform;
            return city;
        }

        static JourneyCostIcon GlobeCostIconPrefab()
        {
            var prefab = NewUIPrefab("JourneyCostIcon", 80, 30);
            // The background and the cost text share the same 80 by 30 rect. The text is the later
            // sibling.
            GlobeImage(prefab, "Background", 0, 0, 80, 30);
            GlobeText(prefab, "CostText", 0, 0, 80, 30);
            return prefab.AddComponent<JourneyCostIcon>();
        }

        /// <summary>A note of another player's incident: it shows for the length of its animation.</summary>
        static GlobeIncidentView GlobeIncidentPrefab()
        {
            var prefab = NewUIPrefab("GlobeIncidentView", 240, 80);
            // A clip length of 5 means each incident note lasts five seconds.
            prefab.AddComponent<Animator>().clipLength = 5f;
            prefab.AddComponent<CanvasGroup>();
            // In the 240-wide note, the picture spans x from -120 to -80. The texts, 200 wide at x
            // = 20, span -80 to 120, so the two meet at -80.
            GlobeImage(prefab, "TransportImage", -100, 0, 40, 40);
            GlobeText(prefab, "DayText", 20, 25, 200, 24);
            GlobeText(prefab, "IncidentText", 20, -10, 200, 48);
            return prefab.AddComponent<GlobeIncidentView>();
        }

        /// <summary>The marker of a group of ghosts: a stalk down to them, an icon, and the button that selects them.</summary>
        static GhostView GlobeGhostPrefab()
        {
            var prefab = NewUIPrefab("GhostView", 60, 60);
            prefab.AddComponent<CanvasGroup>();
            // The stalk line fills the whole 60 by 60 marker.
            NewRect(prefab, "StalkLine", 0, 0, 60, 60).AddComponent<LineRendererUI>();
            var icon = NewRect(prefab, "MainIcon", 0, 0, 60, 60);
            icon.AddComponent<Animator>();
            GlobeImage(icon, "Background", 0, 0, 60, 60);
            GlobeImage(icon, "TransportIcon", 0, 0, 40, 40);
            // The player count sits at (20, -20) in the icon's lower right, 30 by 20.
            GlobeText(icon, "NumPlayersText", 20, -20, 30, 20);
            var view = prefab.AddComponent<GhostView>();
            // Each kind of ghost (local, saved, other) has a normal colour and a selected colour.
            // All three turn white when selected.
            view.localNormalColor = new Color(1f, 0.92f, 0.016f);
            view.localSelectedColor = Color.white;
            view.savedNormalColor = new Color(0.5f, 0.5f, 0.5f);
            view.savedSelectedColor = Color.white;
            view.otherNormalColor = new Color(0f, 1f, 1f);
            view.otherSelectedColor = Color.white;
            // The button is added last and covers the whole marker. Its background, icon and count
            // text take no clicks, so clicks there reach view.OnClick.
            NewButtonOn(NewRect(prefab, "Button", 0, 0, 60, 60), view.OnClick);
            return view;
        }

        static TransportIcon GlobeTransportIconPrefab()
        {
            var prefab = NewUIPrefab("TransportIcon", 50, 50);
            prefab.AddComponent<Animator>();
            // The icon starts at alpha 0, so nothing shows until something raises the group's
            // alpha.
            prefab.AddComponent<CanvasGroup>().alpha = 0f;
            GlobeImage(prefab, "TransportImage", 0, 0, 50, 50);
            var icon = prefab.AddComponent<TransportIcon>();
            // The button sits on the prefab's root. Its picture child takes no clicks.
            NewButtonOn(prefab, icon.OnClicked);
            return icon;
        }

        #endregion

        #region Cloud menu

        static void GlobeCloudView(GameObject views)
        {
            // The clouds and the menu icons stand on two separate canvases. The clouds sit at y =
            // 200 and the icons at y = 150.
            var root = NewChild(views, "CloudView");
            root.AddComponent<CloudView>();

            var cloudsCanvas = NewCanvas(root, "CloudsCanvas");
            var clouds = NewRect(cloudsCanvas, "Clouds", 0, 200, 800, 300).AddComponent<Clouds>();
            var cloud = NewUIPrefab("Cloud", 200, 100);
            // Clouds take no clicks, so they do not catch pointer events meant for what lies under
            // them.
            cloud.AddComponent<Image>().raycastTarget = false;
            clouds.cloudPrefab = cloud.AddComponent<Cloud>();
            var transportImage = NewRect(cloudsCanvas, "TransportImage", 0, 200, 200, 100).AddComponent<TransportImage>();
            // As in BuildTesters, the transport picture sits on its own "Image" child, linked
            // through _transportImage.
            transportImage._transportImage = GlobeImage(transportImage.gameObject, "Image", 0, 0, 200, 100);

            var iconsCanvas = NewCanvas(root, "IconsCanvas");
            var icons = NewRect(iconsCanvas, "Icons", 0, 150, 800, 120);
            icons.AddComponent<CanvasGroup>();
            var menu = icons.AddComponent<CloudViewIcons>();
            var iconPrefab = NewUIPrefab("Icon", 100, 100);
            var icon = iconPrefab.AddComponent<Icon>();
            // Each menu icon's button is its root, and its titles sit below the centre.
            NewButtonOn(iconPrefab, icon.OnClicked);
            GlobeText(iconPrefab, "TitleText", 0, -30, 100, 24);
            GlobeText(iconPrefab, "SubtitleText", 0, -50, 100, 20);
            menu.iconPrefab = icon;
        }

        #endregion

        #region Camera buttons

        static void GlobeCameraControlsView(GameObject views)
        {
            var root = NewChild(views, "CameraControlsView");
            var view = root.AddComponent<CameraControlsView>();
            // The animated rect stands at x = 580. The container and panel inside it keep the same
            // 100 by 200 size.
            var animated = NewRect(NewCanvas(root, "CameraControlsViewCanvas"), "CameraControlsView", 580, 0, 100, 200);
            animated.AddComponent<Animator>();
            var panel = NewRect(NewRect(animated, "CameraControlsPanelContainer", 0, 0, 100, 200), "CameraControlsPanel", 0, 0, 100, 200);

            // The zoom buttons have no click action. They work on PointerDown and PointerUp
            // instead, so the host's "press" and "release" commands reach them separately. Stacked
            // at y = 60, 0 and -60 with 50 units of height, the three buttons are 10 units apart.
            var zoomIn = NewButton(panel, "Zoom In Button", null, 0, 60, 50, 50);
            GlobePointerEvent(zoomIn.gameObject, EventTriggerType.PointerDown, view.ZoomInPressed);
            GlobePointerEvent(zoomIn.gameObject, EventTriggerType.PointerUp, view.ZoomInReleased);
            var zoomOut = NewButton(panel, "Zoom Out Button", null, 0, 0, 50, 50);
            GlobePointerEvent(zoomOut.gameObject, EventTriggerType.PointerDown, view.ZoomOutPressed);
            GlobePointerEvent(zoomOut.gameObject, EventTriggerType.PointerUp, view.ZoomOutReleased);
            NewButton(panel, "Focus On Player Button", view.FocusOnPlayer, 0, -60, 50, 50);
        }

        /// <summary>Calls the action on the pointer event, as the scene's EventTrigger entry does.</summary>
        static void GlobePointerEvent(GameObject obj, EventTriggerType type, UnityAction call)
        {
            // An existing EventTrigger is reused, so a zoom button's down and up entries share one
            // trigger.
            var trigger = obj.GetComponent<EventTrigger>() ?? obj.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry { eventID = type };
            // The pointer event's data is dropped, because the action takes no arguments.
            entry.callback.AddListener(data => call());
            trigger.triggers.Add(entry);
        }

        #endregion

        #region Building blocks

        /// <summary>A label: it takes no clicks, so they reach the globe or the button under it.</summary>
        static Text GlobeText(GameObject parent, string name, float x, float y, float width, float height)
        {
            var text = NewRect(parent, name, x, y, width, height).AddComponent<Text>();
            text.raycastTarget = false;
            return text;
        }

        /// <summary>A picture: it takes no clicks, unless it is a button's.</summary>
        static Image GlobeImage(GameObject parent, string name, float x, float y, float width, float height)
        {
            var image = NewRect(parent, name, x, y, width, height).AddComponent<Image>();
            image.raycastTarget = false;
            return image;
        }

        static Sprite GlobeSprite()
        {
            // The sprite covers the whole 16 by 16 texture and is pivoted at its centre.
            return Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
        }

        #endregion
    }
}

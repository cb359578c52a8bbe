/*
 * Drives player interaction with the 3D globe and keeps its city and journey visuals in step with
 * player state. Mouse events arrive through DynamicEvent listeners registered in Awake. They are
 * ray-cast onto the globe collider, snapped to the nearest city within a screen-relative radius,
 * and turned into hover or selection changes. The selectedCity and hoverCity setters push
 * selection flags, route finders and cursor placement out to the city views and the player, and
 * mark journey appearance dirty. Each Update refreshes city dots, rebuilds journey flags only when
 * that dirty flag is set, and layers region gradients for the current city or active journey.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GameData;
using GameResources;

using Game.UserInput;

using Game.Player;

namespace Game
{
	/// <summary>
	/// Expects the globe GameObject to carry a Collider, and this object to carry a
	/// JourneyRevealController; both are looked up in Awake.
	/// </summary>
	public class GlobeController : MonoBehaviour
	{
		// Constants
		const float kMinClickAccuracyForSelection = 0.075f;
		
		// INESSENTIAL STATE
		[HideInInspector] public GameViews.Globe.IGlobeViewContainer  _globeView;
		/// <summary>
		/// Every read and write goes through _globeView, so the container must be assigned before
		/// Start or Update touch the view.
		/// </summary>
		public GameViews.Globe.IGlobeView  globeView  { get {return _globeView.Result;}  set {_globeView.Result = value;} }
		
		/// <summary>
		/// Instantiated lazily by RefreshCursor the first time a city is selected.
		/// </summary>
		public CursorRing                cursorPrefab;
		public GameObject                globe                    = null;

		/// <summary>
		/// Set true once the intro timer completes; this class never sets it back to false.
		/// </summary>
		public bool showClickLondonText = false;

		/// <summary>
		/// Seconds passed to the Timer when the intro conditions first hold.
		/// </summary>
		private float gameIntroShowClickLondonTime = 6f;
		/// <summary>
		/// Null until the intro conditions hold, and null again after completion; with
		/// showClickLondonText then true, no new timer is created.
		/// </summary>
		private Timer gameIntroShowClickLondonTimer;

		// STATE
		private bool                   _globeInteractionEnabled = true;
		/// <summary>
		/// Cached in Awake from the globe object; every screen-to-globe raycast tests only this
		/// collider.
		/// </summary>
		private Collider              globeCollider            = null;

		/// <summary>
		/// One cursor instance is reused across selections and destroyed when the selection clears.
		/// </summary>
		private CursorRing             _cursor                  = null;
		
		private GameViews.Globe.IMutableCity  _selectedCity   = null;
		/// <summary>
		/// Order matters: the old city is unflagged and the player's route finder dropped before
		/// the new city is flagged and a fresh route built, so the old route finder never outlives
		/// its city.
		/// </summary>
		public GameViews.Globe.IMutableCity  selectedCity   { get {return _selectedCity;}   private set
		{
			// Reassigning the same city does nothing, so the route is not rebuilt and the cursor
			// not re-parented.
			if (value != _selectedCity)
			{
				if (_selectedCity != null) {
					_selectedCity.isSelected = false;
					
					if (player != null) {
						player.routeFinder = null;
					}
				}
				_selectedCity = value;
				if (value != null) {
					value.isSelected = true;
					
					// Update route finder
					if (player != null) {
						// Builds player.routeFinder for the new target; UpdateJourneyAppearance
						// reads its bestRoute to light the projected route.
						player.CreateRouteTo(value.cityInfo);
					}

					// Deselect ghost
					selectedGhostGroup = null;
				}
				
				// Update current city
				if (player != null && player.currentCity != null)
				{
					// While another city is selected, the player's current city view is flagged
					// selected as well, so both ends of the projected route show; it is unflagged
					// on deselect. When the selection is the current city itself, it was already
					// flagged above.
					if (value == null || player.currentCity != value.cityInfo) {
						// Relies on the city manager holding a view under the player's current
						// city name.
						GameViews.Globe.IMutableCity currentCity = cityManager.GetCityWithName(player.currentCity.name);
						currentCity.isSelected = (value != null);
					}
				}
				
				// Cursor and journey flags are refreshed after the fields settle, so both see the
				// new selection.
				RefreshCursor();
				MarkJourneyAppearanceDirty();
			}
		} }
		
		
		private GameViews.Globe.IMutableCity  _hoverCity   = null;
		/// <summary>
		/// Mirrors selectedCity using isHovered and the player's hoverRouteFinder.
		/// UpdateJourneyAppearance gives the hover route precedence over the selected route.
		/// </summary>
		public GameViews.Globe.IMutableCity  hoverCity   { get {return _hoverCity;}   private set
		{
			// Same change guard as selectedCity. Like that setter, this one checks the player
			// for null before touching it.
			if (value != _hoverCity)
			{
				if (_hoverCity != null) {
					_hoverCity.isHovered      = false;
					if (player != null) {
						player.hoverRouteFinder   = null;
					}
				}
				if (value != null) {
					value.isHovered = true;
					
					// Update route finder
                    if (player != null)
                    {
                        player.CreateHoverRouteTo(value.cityInfo);
                    }
				}

				_hoverCity = value;
				
				if (value != null) {
					value.isHovered = true;
				}
				
				// Update current city
				if (player != null && player.currentCity != null)
				{
					if (value == null || player.currentCity != value.cityInfo) {
						// Get the city at the current location
						if (game.hasBegunGame)
						{
							// Unlike the selection path, the current city's hover flag is only
							// touched once the game has begun.
							GameViews.Globe.IMutableCity currentCity = cityManager.GetCityWithName(player.currentCity.name);
							currentCity.isHovered = (value != null);
						}
					}
				}
				
				// Hover changes refresh the cursor and mark journeys dirty so hover route
				// lines update on the next frame.
				RefreshCursor();
				MarkJourneyAppearanceDirty();
			}
		} }
		
		/// <summary>
		/// Logs only on real transitions; setting the same value twice logs nothing. The input
		/// handlers check this flag before ray-casting.
		/// </summary>
		public bool globeInteractionEnabled  { get {return _globeInteractionEnabled;}  set
		{
			if (!_globeInteractionEnabled && value) {
				Utils.Log("GlobeController: Globe Interaction enabled.");
			}
			else if (_globeInteractionEnabled && !value) {
				Utils.Log("GlobeController: Globe Interaction disabled.");
			}
			_globeInteractionEnabled = value;
		} }
		
		// STATE HELPERS
		private static GameData.IGameData         gameData           { get {return GameData.Static.gameData;} }
		/// <summary>
		/// Each helper returns null when any link of the chain is missing, so callers can test once
		/// instead of at every step.
		/// </summary>
		private static IGame                         game               { get {return gameData != null ? gameData.game : null;} }
		private static global::Game.Player.IPlayer player             { get {return gameData != null ? gameData.player : null;} }
		private static GlobeControls              globeControls      { get {return game     != null ? game.globeControls : null;} }
		private static GlobeCameraControls        globeCameraControls { get {return game     != null ? game.globeCameraControls : null;} }
		
		private static GameResources.IAssetData   assetData          { get {return GameResources.Static.assetData;} }
		
		/// <summary>
		/// Read from the global GameViews.Static.globeView, not from _globeView.
		/// </summary>
		private static GameViews.Globe.IGradientMap   gradientMap      { get {return GameViews.Static.globeView != null ? GameViews.Static.globeView.gradientMap : null;} }
		
		
		// UNITY HOOKS
		void Awake ()
		{
			// The input handlers registered next raycast against this collider, so it is fetched
			// first.
			globeCollider = globe.GetComponent<Collider>();

			Awake_EventResponses ();
			Awake_Journeys       ();
		}
		
		void Start ()
		{
			// Visibility is applied once here; Update refreshes dot state but not showCity.
			UpdateCityVisibilities();
		}
		
		void OnDestroy ()
		{
			// Drops every listener added in Awake_EventResponses so events stop reaching this
			// component.
			OnDestroy_EventResponses ();
		}
		
		/// <summary>
		/// Runs every frame. City dots and gradients are recomputed unconditionally, while full
		/// journey work waits for the dirty flag.
		/// </summary>
		void Update ()
		{
			UpdateIntroClickLondonTextTimer();

			UpdateCities   ();
			UpdateJourneys ();
			UpdateGradients();
		}

		/// <summary>
		/// The prompt timer runs only while all of these hold: the prologue is over, the clock
		/// reads 44 hours or less, and the camera isn't in the prologue spin. In addition, either
		/// no city has been explored yet or the camera isn't zoomed. &amp;&amp; binds tighter than
		/// ||, so the player and explored-count tests form one alternative.
		/// </summary>
		void UpdateIntroClickLondonTextTimer()
		{
			// Intro text
			if (!game.prologueActive 
			 && gameData.clock.currentTime.hours <= 44
			 && globeCameraControls.mode != GlobeCameraControls.Mode.PrologueSpin 
			 && (player != null && player.exploredCityNames.Count == 0 
			     || globeCameraControls.mode != GlobeCameraControls.Mode.Zoomed)) 
			{
				if (!showClickLondonText && gameIntroShowClickLondonTimer == null)
				{
					// Created only while the prompt is hidden and no timer exists, so the wait
					// starts once.
					gameIntroShowClickLondonTimer = new Timer(gameIntroShowClickLondonTime);
					gameIntroShowClickLondonTimer.Start();
					gameIntroShowClickLondonTimer.OnComplete += HandleOnCompleteShowLondonTimer;
				}

				if (gameIntroShowClickLondonTimer != null)
				{
					// Called on each frame the conditions hold; frames where they fail skip the
					// call.
					gameIntroShowClickLondonTimer.Loop();
				}
			}
		}

		/// <summary>
		/// Completion shows the prompt and releases the timer; with the flag now true, no new timer
		/// is created.
		/// </summary>
		void HandleOnCompleteShowLondonTimer()
		{
			showClickLondonText = true;
			DestroyIntroClickTimer();
		}
		
		void DestroyIntroClickTimer()
		{
			if (gameIntroShowClickLondonTimer != null) {
				// Unsubscribes before dropping the reference so the handler isn't left attached to
				// the timer.
				gameIntroShowClickLondonTimer.OnComplete -= HandleOnCompleteShowLondonTimer;
				gameIntroShowClickLondonTimer = null;
			}
		}
		
		
		// INPUT HANDLING
		private void OnPlayerClickedOnGlobe (Vector3 clickWorldPos)
		{
			// A click with no city inside the snap radius clears both the city selection and the
			// ghost group selection.
			GameViews.Globe.IMutableCity city = ClosestCityToClickPoint(clickWorldPos);
			if (city != null) {
				TappedCityMapObject(city);
			} else {
				TappedToDeselect();
			}
		}
		
		/// <summary>
		/// Selects and tries to zoom onto a nearby city. If there is none, or the zoom is refused,
		/// the camera instead moves toward the clicked point.
		/// </summary>
		private void OnPlayerDoubleClickedOnGlobe (Vector3 clickWorldPos)
		{
			bool success = false;
			GameViews.Globe.IMutableCity city = ClosestCityToClickPoint(clickWorldPos);
			if (city != null) {
				SelectCity(city);
				success = globeControls.TryZoomOnCity(city);
			}
			
			if (!success) {
				// Zoom in on the selected location
				float distance = 0.25f * globeCameraControls.distanceFromSurface;
				distance = Mathf.Max(distance, GlobeCamera.floor);
				globeCameraControls.SetLookAtCoordinates(GlobeMaths.WorldToCoordinates(clickWorldPos), distance, true);
			}
		}
		
		/// <summary>
		/// Hover is cleared whenever the pointer leaves the globe or no city is within the snap
		/// radius.
		/// </summary>
		private void OnPlayerMovedMouse (bool isOnGlobe, Vector3 mouseWorldPos)
		{
			if (isOnGlobe) {
				GameViews.Globe.IMutableCity city = ClosestCityToClickPoint(mouseWorldPos);
				if (city != null && isOnGlobe) {
					hoverCity = city;
				} else {
					hoverCity = null;
				}
			} else {
				hoverCity = null;
			}
		}
		
		/// <summary>
		/// Returns null while the pointer is on a ghost, detected by a GhostView component on the
		/// hovered object's parent, so cities under a ghost can't be hovered or clicked.
		/// </summary>
		private GameViews.Globe.IMutableCity ClosestCityToClickPoint (Vector3 worldSpaceGlobeSurfacePosition)
		{
			GameObject obj = ClosestObjectToClickPoint (worldSpaceGlobeSurfacePosition, cityObjects);
			
			// Early-out if hovering over a ghost
			GameObject mouseTargetObject = Utils.Input.mouseTargetObject;
			bool isMouseOnGhost = mouseTargetObject != null 
				&& mouseTargetObject.transform.parent != null
				&& mouseTargetObject.transform.parent.GetComponent<GameViews.Globe.Impl.GhostView>() != null;
			
			if (obj != null && ! isMouseOnGhost) {
				return obj.GetComponentWhichImplements<GameViews.Globe.IMutableCity>();
			}
			return null;
		}

		
		/// <summary>
		/// The snap radius is a screen fraction converted to world space. On a 1920x1080 view it is
		/// 1080 x 0.075 = 81 pixels, offset horizontally from the click and unprojected at the
		/// click's depth. The nearest object within that world distance wins, and on a tie the
		/// first one found is kept, because the comparison is strict.
		/// </summary>
		private GameObject ClosestObjectToClickPoint (Vector3 worldSpaceGlobeSurfacePosition, ICollection<GameObject> fromObjects)
		{
			Camera cam = Camera.main;
			
			// The distance to include in the click-radius region
			Vector3 screenPos = cam.WorldToScreenPoint(worldSpaceGlobeSurfacePosition);
			float radius      = Mathf.Min(cam.pixelWidth, cam.pixelHeight) * kMinClickAccuracyForSelection;
			
			Vector3 surfaceCircleRadiousPos 
				= cam.ScreenToWorldPoint(screenPos + new Vector3(radius, 0, 0));
			float radiusDistSquared = (surfaceCircleRadiousPos - worldSpaceGlobeSurfacePosition).sqrMagnitude;
			
			GameObject closestObject = null;
			float closestDistSquared = float.MaxValue;
			foreach (GameObject obj in fromObjects)
			{
				Vector3 cityPos             = obj.transform.position;
				float distSquared = (cityPos - worldSpaceGlobeSurfacePosition).sqrMagnitude;
				
				// Using squared distance values - we don't need to know the original difference
				if (distSquared <= radiusDistSquared)
				{
					if (closestObject == null || distSquared < closestDistSquared)
					{
						closestObject      = obj;
						closestDistSquared = distSquared;
					}
				}
			}
			
			return closestObject;
		}
		
		/// <summary>
		/// Builds a new list of city GameObjects on every access, which means on every hover and
		/// click.
		/// </summary>
		private ICollection<GameObject> cityObjects  { get {
			return cityManager.cities.Values.Select(t => t.GetGameObject()).ToList();
		} }
		
		/// <summary>
		/// Three cases. Clicking the player's current city selects and zooms it, and clicking the
		/// already selected city only zooms. Any other city becomes the selection and plays the
		/// click sound; the first two cases play no sound.
		/// </summary>
		private void TappedCityMapObject (GameViews.Globe.IMutableCity city)
		{
			Utils.Log("Player clicked on city " + city.cityInfo.displayName);
			if (player.currentCity == city.cityInfo)
			{
				// Clicked on current city... select it
				SelectCity(city);
				
				// Zoom in on location
				game.globeControls.TryZoomOnCity(city);
			}
			else if (selectedCity == city)
			{
				// Zoom in on location
				game.globeControls.TryZoomOnCity(city);
			}
			else
			{
				// Select a new location
				SelectCity(city);
				gameData.game.gameAudio.sfxController.PlayClickCitySFX();
			}
		}
		
		private void TappedToDeselect ()
		{
			Utils.Log("Player clicked to deselect");
			DeselectCity();
			selectedGhostGroup = null;
		}

		
		// CORE API
		public void DeselectCity ()
		{
			// The cast picks the IMutableCity overload; a bare null would be ambiguous between the
			// two SelectCity overloads.
			SelectCity((GameViews.Globe.IMutableCity) null);
		}
		
		/// <summary>
		/// Resolves the info to its view through globeView.cityManager; null deselects.
		/// </summary>
		public void SelectCity (GameResources.MapData.ICityInfo cityInfo)
		{
			if (cityInfo != null)
			{
				GameViews.Globe.IMutableCity city = globeView.cityManager.GetCity(cityInfo);
				SelectCity(city);
			} else {
				DeselectCity();
			}
		}
		
		/// <summary>
		/// Runs the selectedCity setter, then notifies GlobeControls and raises GlobeSelectedCity
		/// with the city info under the key city, which is null on deselect. Selecting the already
		/// selected city does nothing, and no event is raised.
		/// </summary>
		public void SelectCity (GameViews.Globe.IMutableCity city)
		{
			if (selectedCity != city)
			{
				selectedCity = city;
				
				// Tell the GlobeControls about it
				globeControls.DidSelectCity(city != null ? city.cityInfo : null);
				
				DynamicEvent.Raise("GlobeSelectedCity", new Dictionary<string, object> {
					{ "city", city != null ? city.cityInfo : null }
				});

				// We also need to deselect the ghost if it is does not share the route with the new city
				if (selectedCity != null && selectedGhostGroup != null && !selectedGhost.routeHistory.ContainsCity(selectedCity.cityInfo))
				{
					selectedGhostGroup = null;
				}
			}
		}
		
		/// <summary>
		/// Keeps the single cursor parented to the selected city's object, so it moves with that
		/// city; the parent changes on each new selection.
		/// </summary>
		private void RefreshCursor ()
		{
			if (selectedCity != null) {
				// Create / import the cursor if we don't have one
				if (_cursor == null) {
					_cursor = Instantiate(cursorPrefab);
				}
				
				// Update cursor data
				_cursor.SetCity(selectedCity);
				
				// Parent the cursor to the city obj
				_cursor.transform.SetParentKeepingLocalTransform(selectedCity.GetGameObject().transform);
			} else if (_cursor != null) {
				Destroy(_cursor.gameObject);
				_cursor = null;
			}
		}
		
		
		/// <summary>
		/// Controls one optional layer under the usage name CustomExternal, separate from the
		/// region layers that UpdateGradients rewrites each frame. A non-empty name adds that layer
		/// at full opacity over fadeTime, and null or empty removes it over the same fade. Asking
		/// for the gradient already shown does nothing.
		/// </summary>
		public void ShowGradientNamed (string gradientName = null, float fadeTime = 1.0f)
		{
			const string usageName = "CustomExternal";

			GameViews.Globe.IGradientMap map = globeView.gradientMap;
			string currentGradientName = map.GradientNameForUsage(usageName);
			
			if (currentGradientName != gradientName) {
				if (! string.IsNullOrEmpty(gradientName)) {
					var fadeEffect = new GameViews.Globe.GradientLayerInfo();
					fadeEffect.gradientMapName         = gradientName;
					fadeEffect.layerUsageName          = usageName;
					fadeEffect.desiredOpacity          = 1.0f;
					fadeEffect.desiredOpacityBlendTime = fadeTime;
					
					map.AddLayer(fadeEffect);
				} else {
					map.RemoveLayerWithUsage(usageName, fadeTime);
				}
			}
		}


		/// <summary>
		/// Picks a base gradient every frame: the current city's, else the active journey's start
		/// city's, else cool. While travelling, the destination's gradient is layered above it with
		/// opacity equal to journey progress, so at progress 0.3 the blend layer is set to 0.3.
		/// Both layers use a blend time of zero.
		/// </summary>
		void UpdateGradients ()
		{	
			if (player == null)
				return;
							
			string gradient = "cool";

			string destinationLocationGradient = null;
			float  destinationLocationOpacity  = 0.0f;

			// Are we in a city, or are we on a journey?
			GameResources.MapData.ICityInfo city = player.currentCity;
			if (city != null)
			{
				// Just in a city
				gradient = city.gradientName;
			}
			else if (player.activeJourney != null)
			{
				// Must be on a journey:
				var activeJourney = player.activeJourney;

				// Cross-fade the start + destination region gradients
				gradient = activeJourney.journey.startCity.gradientName;
				destinationLocationGradient = activeJourney.destinationCity.gradientName;
				destinationLocationOpacity = (float)activeJourney.overallProgress;
			}
			
			// RegionBase (default if unset, no fade)
			var fadeEffect                   = new GameViews.Globe.GradientLayerInfo();
			fadeEffect.desiredOpacity        = 1.0f;
			fadeEffect.desiredOpacityBlendTime = 0.0f;
			fadeEffect.layerUsageName          = "RegionBase";
			fadeEffect.gradientMapName         = gradient;
			
			gradientMap.AddLayer(fadeEffect);
			
			// RegionCrossFade
			if (destinationLocationGradient != null && destinationLocationGradient != gradient) {
				// Only added when start and destination gradients differ; otherwise the blend
				// layer is removed so the same gradient isn't stacked on itself.
				var blendEffect                   = new GameViews.Globe.GradientLayerInfo();
				blendEffect.desiredOpacity        = destinationLocationOpacity;
				blendEffect.desiredOpacityBlendTime = 0.0f;
				blendEffect.layerUsageName          = "RegionBlend";
				blendEffect.gradientMapName         = destinationLocationGradient;
				
				gradientMap.AddLayer(blendEffect);
			} else {
				gradientMap.RemoveLayerWithUsage("RegionBlend", 0.0f);
			}	
		}
		
		private void RefreshRoutes ()
		{
		}
				
		public void TransitionOut2dLayer()
		{
			globeView.show2DLayer = false;
		}
		public void TransitionIn2dLayer()
		{
			globeView.show2DLayer = true;
		}
		
		/// <summary>
		/// Read by UpdateCities each frame; unlike highlightAvailableJourneys, changing it doesn't
		/// mark journeys dirty.
		/// </summary>
		public bool highlightAvailableDestinationCities { get; set; }

		private GameViews.Globe.ICityManager  cityManager  { get {
			return globeView != null ? globeView.cityManager : null;
		} }

		/// <summary>
		/// Yields the values of cityManager.mutableCities, or null when there is no city manager.
		/// </summary>
		private IEnumerable<GameViews.Globe.IMutableCity>  cities   { get {
			return cityManager != null
				? ConvertEnumerable.Create<GameViews.Globe.IMutableCity, KeyValuePair<string, GameViews.Globe.IMutableCity>>(cityManager.mutableCities, pair => pair.Value)
				: null;
		} }
		
		
		void UpdateCityVisibilities ()
		{
			UpdateCityVisibility();
		}
		
		/// <summary>
		/// availableDestinations is fetched only when highlighting is on. The &amp;&amp;
		/// short-circuit in UpdateCityDot keeps the null collection from being queried.
		/// </summary>
		void UpdateCities ()
		{
			if (player != null && cities != null)
			{
				ICollection<GameResources.MapData.ICityInfo> availableDestinations = highlightAvailableDestinationCities 
					? player.availableDestinationCities 
					: null;

				if (cities != null) {
					foreach (var city in cities) {
						UpdateCityDot(city, availableDestinations);
					}
				}
			}
		}
		
		/// <summary>
		/// Sets showCity on each city from gameData.cities.visibleCities; reached only from Start.
		/// </summary>
		void UpdateCityVisibility ()
		{
			ICollection<GameResources.MapData.ICityInfo> visibleCityInfos   = gameData.cities.visibleCities;
			
			foreach (var city in cities)
			{
				var cityInfo = city.cityInfo;
				city.showCity = visibleCityInfos.Contains(cityInfo);
			}
		}
		
		/// <summary>
		/// isSelected is left alone for the current location, so the flag that the selectedCity
		/// setter puts on it survives this per-frame refresh. Selection is read back through
		/// gameData.game.globeController.
		/// </summary>
		void UpdateCityDot (GameViews.Globe.IMutableCity currCity, ICollection<GameResources.MapData.ICityInfo> availableDestinations)
		{
			// Has the player visited this city?
			
			// NOTE: Not sure the player can remain on a location outside of a journey, probably best handled as an error for now
			bool isCurrentLocation = player.currentCity == currCity.cityInfo;
			currCity.isCurrentLocation = isCurrentLocation;
			
			// Is this city highlighted?
			if (!isCurrentLocation) {
				bool isSelectedLocation = gameData.game.globeController.selectedCity != null && gameData.game.globeController.selectedCity.cityInfo == currCity.cityInfo;
				currCity.isSelected = isSelectedLocation;
			}
			
			// Does it have the player's clue?
			currCity.hasClue = player.HaveClueAboutCity(currCity.cityInfo);

			// Is this city a part of a journey availability?
			currCity.isAvailableDestination = highlightAvailableDestinationCities && availableDestinations.Contains(currCity.cityInfo);
		}
		
		// EVENT RESPONSES
		DynamicEventHelper _eventHelper = new DynamicEventHelper();
		
		/// <summary>
		/// Mouse events flagged isUI are ignored so that clicks on interface elements don't reach
		/// the globe. Route history and ghost selection changes only mark journeys dirty, and the
		/// rebuild happens in the next Update.
		/// </summary>
		internal void Awake_EventResponses ()
		{
             _eventHelper.AddListener(UserInput.Constants.kEvent_UserMovedMouse, delegate(object source, DynamicEvent.Args args)
			{
				var data = args.data;
				
				if (! (bool)data["isUI"]) {
					OnPlayerMovedMouse((Vector2) data["screenPos"]);
				}
			});

             _eventHelper.AddListener(UserInput.Constants.kEvent_UserClickedMouse, delegate(object source, DynamicEvent.Args args)
			{
				var data = args.data;
				
				if (! (bool)data["isUI"]) {
					OnPlayerClicked((Vector2) data["screenPos"]);
				}
			});

             _eventHelper.AddListener(UserInput.Constants.kEvent_UserDoubleClickedMouse, delegate(object source, DynamicEvent.Args args)
			{
				var data = args.data;
				
				if (! (bool)data["isUI"]) {
					OnPlayerDoubleClicked((Vector2) data["screenPos"]);
				}
			});

			_eventHelper.AddListeners(
				new string[] { "GlobeMultiplayerGhostSelectionChanged", "PlayerRouteHistoryChanged" },
			    delegate(object source, DynamicEvent.Args args) {
					MarkJourneyAppearanceDirty();
				});
		}
		
		internal void OnDestroy_EventResponses ()
		{
			// It can apparently be dangerous in OnDestroy to call subscribeMode.functionName -= Handle_X,
			// Unity wrongly responds to this and reports an error removing a delegate that was never there.
			// Use the helper in this case.
			_eventHelper.RemoveAllListeners();
		}
		
		/// <summary>
		/// Ray-casts against the globe collider alone, so other scene objects don't block it. On a
		/// miss, globePos is zero and the result is false.
		/// </summary>
		bool ScreenPosToGlobePos (Vector2 screenPos, out Vector3 globePos)
		{
			Ray screenToObjectRay = Camera.main.ScreenPointToRay(screenPos);

			RaycastHit hitInfo;
			if (globeCollider.Raycast(screenToObjectRay, out hitInfo, float.MaxValue))
			{
				// The hit point, rebuilt from the ray origin, direction and hit distance.
				globePos = screenToObjectRay.origin + hitInfo.distance * screenToObjectRay.direction;
				return true;
			}

			globePos = Vector3.zero;
			return false;
		}
		
		/// <summary>
		/// Runs even when the ray misses, so hover clears as the pointer leaves the globe.
		/// </summary>
		private void OnPlayerMovedMouse (Vector2 mouseScreenPos)
		{
			if (globeInteractionEnabled)
			{
				Vector3 globePos;
				bool isOnGlobe = ScreenPosToGlobePos(mouseScreenPos, out globePos);
				OnPlayerMovedMouse(isOnGlobe, globePos);
			}
		}
		
		/// <summary>
		/// A click that misses the globe is ignored, and the current selection is kept.
		/// </summary>
		private void OnPlayerClicked (Vector2 clickScreenPos)
		{
			Vector3 globePos;
			if (globeInteractionEnabled && ScreenPosToGlobePos(clickScreenPos, out globePos))
				OnPlayerClickedOnGlobe(globePos);
		}
		
		private void OnPlayerDoubleClicked (Vector2 clickScreenPos)
		{
			Vector3 globePos;
			if (globeInteractionEnabled && ScreenPosToGlobePos(clickScreenPos, out globePos))
				OnPlayerDoubleClickedOnGlobe(globePos);
		}
		
		// JOURNEYS
		bool _journeyAppearanceDirty = true;

		/// <summary>
		/// The flag starts true, so the first Update builds every journey's appearance. Selection,
		/// hover, route history, ghost and highlight changes set it again.
		/// </summary>
		public void MarkJourneyAppearanceDirty()
		{
			_journeyAppearanceDirty = true;
		}

		bool _highlightAvailableJourneys  = true;
		/// <summary>
		/// Any change triggers a journey rebuild, so the available flags follow the new value on
		/// the next frame.
		/// </summary>
		public bool highlightAvailableJourneys  { get {return _highlightAvailableJourneys;}  set {
			_highlightAvailableJourneys = value;
			
			// Trigger refresh
			MarkJourneyAppearanceDirty();
		} }
		
		/// <summary>
		/// Projected route journeys are gathered only while a city is selected or hovered.
		/// </summary>
		public bool highlightPlayerProjectedRoute  { get {
			return selectedCity != null || hoverCity != null;
		} }
		
		/// <summary>
		/// Assigned in Awake_Journeys from this object; UpdateJourneyAppearance and the
		/// demonstration members use it without a null check.
		/// </summary>
		private JourneyRevealController _journeyRevealController;
		public JourneyRevealController journeyRevealController  { get {return _journeyRevealController;} }

		public void RefreshRouteHistory ()
		{
			MarkJourneyAppearanceDirty();
		}

		private GameViews.Globe.IJourneyManager  journeyManager   { get {
			return globeView != null ? globeView.journeyManager : null;
		} }
		
		/// <summary>
		/// Concatenates the journey manager's main and custom journey views into one sequence.
		/// </summary>
		private IEnumerable<GameViews.Globe.IJourneyMutable>  journeys   { get {
			IEnumerable<GameViews.Globe.IJourneyMutable> mainJourneys        = ConvertEnumerable.Create<GameViews.Globe.IJourneyMutable, KeyValuePair<GameResources.MapData.IJourneyInfo, GameViews.Globe.IJourneyMutable>>(journeyManager.mutableJourneys, pair => pair.Value);
			IEnumerable<GameViews.Globe.IJourneyMutable> customJourneys      = ConvertEnumerable.Create<GameViews.Globe.IJourneyMutable, KeyValuePair<GameResources.MapData.IJourneyInfo, GameViews.Globe.IJourneyMutable>>(journeyManager.customJourneyManagerMutable.customJourneysMutable, pair => pair.Value);
			return mainJourneys.Concat(customJourneys);
		} }
		
		void Awake_Journeys ()
		{
			_journeyRevealController = GetComponent<JourneyRevealController>();
		}
		
		void UpdateJourneys ()
		{
			UpdateJourneyAppearance();
		}
		
		void UpdateJourneyAppearance ()
		{
			// Update route due?
			IPlayer p = player;
			// The else below binds to the inner dirty check. With a player and a dirty flag, every
			// journey is rebuilt. With a player and a clean flag, only the active journey's
			// progress is pushed each frame.
			if (p != null)
				if (_journeyAppearanceDirty) 
			{
				_journeyAppearanceDirty = false;
				
				var visibleJourneysWorldwide = p.visibleJourneysWorldwide;
				var historyJourneys        = p.routeHistory.routeJourneysWithoutTimings;
				var activeJourney          = p.activeJourney;
				var activeJourneyInfo      = activeJourney != null ? activeJourney.journey : null;
				var availableJourneys      = p.currentAvailableJourneys;
				var journeysAvailableToLeaveNow = p.journeysAvailableToLeaveNow;
				
				ICollection<GameResources.MapData.IJourneyInfo> selectedProjectedRouteJourneys = null;
				ICollection<GameResources.MapData.IJourneyInfo> hoverProjectedRouteJourneys    = null;
				
				if (highlightPlayerProjectedRoute)
				{
					GameResources.MapData.RouteFinder.RouteFinder selectedCityRouteFinder = p.routeFinder;
					GameResources.MapData.RouteFinder.RouteFinder    hoverCityRouteFinder = p.hoverRouteFinder;
					GameResources.MapData.RouteFinder.ComputedRoute selectedComputedRoute = selectedCityRouteFinder != null ?    selectedCityRouteFinder.bestRoute : null;
					GameResources.MapData.RouteFinder.ComputedRoute    hoverComputedRoute = hoverCityRouteFinder    != null ?       hoverCityRouteFinder.bestRoute : null;
					// Routes become hash sets, so the per-journey Contains checks below stay
					// constant time.
					selectedProjectedRouteJourneys = selectedComputedRoute != null ? new HashSet<GameResources.MapData.IJourneyInfo>(selectedComputedRoute.journeys) : null;
					hoverProjectedRouteJourneys    =    hoverComputedRoute != null ? new HashSet<GameResources.MapData.IJourneyInfo>(   hoverComputedRoute.journeys) : null;
				}
				
				int selectedProjectedJourneysCount = selectedProjectedRouteJourneys != null ? selectedProjectedRouteJourneys.Count : 0;
				int hoverProjectedJourneysCount    = hoverProjectedRouteJourneys    != null ? hoverProjectedRouteJourneys   .Count : 0;
					
				
                // Update each journey
                Action<GameViews.Globe.IJourneyMutable> updateJourney = currJourney =>
                {					
                    // Journeys that are currently being revealed are left untouched here.
                    GameResources.MapData.IJourneyInfo journeyInfo = currJourney.journeyInfo;

					if (journeyRevealController.journeysBeingRevealed == null 
					    || !journeyRevealController.journeysBeingRevealed.Contains(journeyInfo))
					{
						// Get the journey distance
						float distance    = journeyInfo.surfaceDistance;
						
						// Journey state
						bool isOnHistory = historyJourneys.Contains(journeyInfo);
						bool isAvailable = availableJourneys.Contains(journeyInfo);
												
						bool isAvailableNow = journeysAvailableToLeaveNow.Contains(journeyInfo);
						
						bool isActiveJourney = journeyInfo == activeJourneyInfo;
						// && binds tighter than ||. A journey is known if it is on the history,
						// available or active, or if it is visible worldwide and already revealed.
						bool isKnown = isOnHistory || isAvailable || isActiveJourney 
						|| visibleJourneysWorldwide.Contains(journeyInfo) 
						&& journeyRevealController.journeysAlreadyRevealed.Contains(journeyInfo);
						
						// If a map selection is occurring, then selected destinations will also be highlighted
						bool isPartOfProjectedRoute = selectedProjectedRouteJourneys != null ? selectedProjectedRouteJourneys.Contains(journeyInfo) : false;
                        bool isPartOfProjectedRouteFromHover = hoverProjectedRouteJourneys != null ? hoverProjectedRouteJourneys.Contains(journeyInfo) : false;

                        // If the journey does not have a singular valid route then we don't want to highlight it
						bool isValidJourney = availableJourneys.Contains(journeyInfo);
						
						// A journey is singled out only when the projected route consists of
						// exactly one available journey. On a three-journey route, all three are
						// marked as part of the route but none is selected.
						bool isSelectedJourney = isValidJourney
						&& isPartOfProjectedRoute
						&& selectedProjectedJourneysCount == 1;

                        bool isSelectedJourneyFromHover = isValidJourney
                        && isPartOfProjectedRouteFromHover
                        && hoverProjectedJourneysCount == 1;                      
						
                        // Hover wins: a journey on the hover route takes the hover flags, and
                        // otherwise the selection route's flags apply.
                        if ( isSelectedJourneyFromHover || isPartOfProjectedRouteFromHover )
                        {
                            currJourney.isSelectedJourney = isSelectedJourneyFromHover;
                            currJourney.isPartOfProjectedJourney = isPartOfProjectedRouteFromHover;
                        }
                        else
                        {
                            currJourney.isSelectedJourney = isSelectedJourney;
                            currJourney.isPartOfProjectedJourney = isPartOfProjectedRoute;
                        }
						// Turning highlighting off clears both available flags, whatever the
						// player state.
						currJourney.isAvailable         = highlightAvailableJourneys && isAvailable;
						currJourney.isAvailableNow      = highlightAvailableJourneys && isAvailableNow;
						// Each of these ghost properties builds a fresh set on every access.
						currJourney.isSelectedGhost     = selectedGhostJourneys     .Contains(journeyInfo);
						currJourney.isSelectedGhostGroup = selectedGhostGroupJourneys.Contains(journeyInfo);
						currJourney.isGhost             = previousRouteGhostJourneys.Contains(journeyInfo);
						
						GameData.Journeys.IRouteHistory routeHistory = p.routeHistory;
						
						// Unknown journeys get zero discovered distance; the branches below can
						// override it.
						currJourney.discoveredDistance  = isKnown ? distance : 0.0f;
						
						if (isActiveJourney)
						{
							// The active journey shows the real distance covered and is never
							// drawn as projected.
							currJourney.travelledDistance   = activeJourney.distanceCovered;
							currJourney.isPartOfProjectedJourney = false;
						}
						else if (isOnHistory)
						{
							// Travelled being set in base on percent simply because of no actual recording atm
							GameData.Journeys.IRouteHistoryItem item = routeHistory.HistoryItemForJourney(journeyInfo);
							// History journeys reveal and mark travelled the same share: 1000
							// units at partialProgress 0.5 gives 500 for both.
							float traveledDistance = journeyInfo.surfaceDistance * (float)item.partialProgress;
							currJourney.discoveredDistance  = traveledDistance;
							currJourney.travelledDistance   = traveledDistance;
						}
						else if ( currJourney.isSelectedGhost )
						{
							// Uses the selected ghost's own history progress for how much is
							// revealed; the travelled distance is not set here.
							GameData.Journeys.IRouteHistoryItem item = selectedGhost.routeHistory.HistoryItemForJourney(journeyInfo);
							currJourney.discoveredDistance  = (float)(journeyInfo.surfaceDistance* item.partialProgress);
						}						
					}
                };

                foreach (GameViews.Globe.IJourneyMutable journey in this.journeys)
                {
                    updateJourney(journey);
                }
				
				// Update custom journeys
				if (game != null)
				{
					// Custom journeys from the game are updated after the globe view's own
					// journeys.
					foreach (GameViews.Globe.IJourneyMutable journey in game.customJourneys.customJourneysMutable.Values)
					{
						updateJourney(journey);
					}
				}
			} else if (p.activeJourney != null) {
				// Otherwise just make sure the active journey is progressing
				var activeJourney = p.activeJourney;

				// A diverted journey is a custom journey, kept outside the main journey map.
				var mainJourneys = globeView.journeyManager.mutableJourneys;
				// Looks in the main journey map first and falls back to the game's custom journeys
				// by the same key; the full length counts as discovered.
				var currJourney = mainJourneys.ContainsKey(activeJourney.journey) ? mainJourneys[activeJourney.journey] : game.customJourneys.customJourneysMutable[activeJourney.journey];
				currJourney.travelledDistance = activeJourney.distanceCovered;
				currJourney.discoveredDistance = currJourney.journeyInfo.surfaceDistance;
				currJourney.isPartOfProjectedJourney = false;
			}
		}

		/// <summary>
		/// Setting highlightAvailableJourneys marks journeys dirty; the destination flag is picked
		/// up by UpdateCities on the next frame.
		/// </summary>
		public void HighlightAvailableJourneysAndDestinations ()
		{
			highlightAvailableJourneys = true;
			highlightAvailableDestinationCities = true;
		}
		
		public void UnhighlightAvailableJourneysAndDestinations ()
		{
			highlightAvailableJourneys = false;
			highlightAvailableDestinationCities = false;
		}
		

		/// <summary>
		/// Forwards to the reveal controller, as do the two methods below.
		/// </summary>
		public bool isDemonstratingNewJourneys  { get {
			return _journeyRevealController.routeDemonstrationIsActive;
		} }
		
		public void DemonstrateAnyNewJourneysThen (Action thenDo)
		{
			_journeyRevealController.DemonstrateAnyNewJourneysThen(thenDo);
		}
		
		public void IfDemonstrateAnyNewJourneysThen (Action thenDo)
		{
			_journeyRevealController.IfDemonstrateAnyNewJourneysThen(thenDo);
		}
		
		/// <summary>
		/// Each of these returns an empty set rather than null, so callers can call Contains
		/// directly.
		/// </summary>
		private ICollection<GameResources.MapData.IJourneyInfo>  previousRouteGhostJourneys  { get {
			if (previousRouteGhost != null) {
                return new HashSet<GameResources.MapData.IJourneyInfo>(previousRouteGhost.routeHistory.journeysOnRoute);
			} else {
				return new HashSet<GameResources.MapData.IJourneyInfo>();
			}
		} }
		
		private ICollection<GameResources.MapData.IJourneyInfo>  selectedGhostGroupJourneys  { get {
			if (selectedGhostGroup != null) {
                return new HashSet<GameResources.MapData.IJourneyInfo>(selectedGhostGroup.journeysOnRoutes);
			} else {
				return new HashSet<GameResources.MapData.IJourneyInfo>();
			}
		} }
		
		private ICollection<GameResources.MapData.IJourneyInfo>  selectedGhostJourneys  { get {
			var ghost  = selectedGhost;
			return ghost != null 
					? new HashSet<GameResources.MapData.IJourneyInfo>(ghost.journeysOnRoute) 
					: new HashSet<GameResources.MapData.IJourneyInfo>();
		} }
		
		private static GameViews.Story.IStoryView storyView
		{
			get { return GameViews.Static.storyView; }
		}

		/// <summary>
		/// Ghost selection state lives in the globe view's multiplayer manager; these properties
		/// only forward to it.
		/// </summary>
		public GameData.Multiplayer.Ghost  selectedGhost       { get {return globeView.multiplayerManager.selectedGhost;}       set {globeView.multiplayerManager.selectedGhost       = value;} }
		public GameViews.Globe.IGhostGroup  selectedGhostGroup  { get {return globeView.multiplayerManager.selectedGhostGroup;}  set {globeView.multiplayerManager.selectedGhostGroup  = value;} }
		public GameData.Multiplayer.Ghost  previousRouteGhost  { get {return globeView.multiplayerManager.previousRouteGhost;}  set {globeView.multiplayerManager.previousRouteGhost  = value;} }

		/// <summary>
		/// Clears only the ghost group; selectedGhost is left as it is.
		/// </summary>
		public void DeselectGhost()
		{
			selectedGhostGroup = null;
		}
	}
}

/*
 * Places one city marker on the globe, gives it a UI label, and fades the label and the city dot
 * each frame. The selected, hovered, current-location, available-destination and clue flags each
 * call UpdateState, which picks one CityState by priority and passes it to the CityDot child.
 * cityInfo must be assigned before Start runs, because Start positions the marker from
 * cityInfo.location and builds the label from its name. CityManager does this right after
 * Instantiate. Each frame UpdateCityText chooses the info line from the selected and hovered
 * routes and the player's city. It then fades the name by camera distance, globe side and route
 * membership. The label lives under the UI canvas, so OnDestroy destroys it explicitly.
 */
using UnityEngine;
using GameResources.MapData;
using Game;
using Game.Player;
using static Utils;
using Vector3 = UnityEngine.Vector3;
using Time = UnityEngine.Time;
using System;
using System.Linq;
using GameData;
using GameViews.Globe.Impl;
using static TextGen;

namespace GameViews.Globe.Impl
{
	public class City : MonoBehaviour, ICity, IMutableCity
	{
		public CityManager owner;
		public RectTransform cityTextPrefab;
		
		public ICityInfo cityInfo { get; set; }
		
		/// <summary>
		/// Scales the globe-surface point in Start; 1.0 puts the marker exactly at the position
		/// GlobeMaths returns for the coordinates.
		/// </summary>
		public float cityPosMultiplier = 1.0f;

		/// <summary>
		/// The fade step per frame is textFadeSpeed * deltaTime, so at 1.0 a full fade from 0 to 1
		/// takes one second (about 0.0167 per frame at 60 fps).
		/// </summary>
		[Range( 0.0f, float.MaxValue)]
		[Tooltip( "The speed, in alpha change per second, at which the text should fade in/out.")]
		public float textFadeSpeed = 1.0f;
		
		/// <summary>
		/// Null whenever the miles text is not wanted; UpdateMilesInfo creates and starts it on
		/// first use, and UpdateInfoTextContents drops it again when the miles text stops being
		/// shown.
		/// </summary>
		Timer showMilesInfoTimer = null;
		private float showMilesInfoTime = 0.2f; // show the miles away thing alternating with on for this many seconds.

		/// <summary>
		/// Applied only when the city is neither selected nor hovered, after the distance fade.
		/// </summary>
		[Range( 0, 1.0f)]
		public float nonSelectedOpacityMultiplier = 1.0f;
		
		public int fontSize = 16;
		public int milesFontSize = 13;
		public int gameStartLondonFontSize = 32;
		/// <summary>
		/// Example: a name opacity of 0.8 gives a "miles away" info line a target opacity of 0.8 *
		/// 0.6 = 0.48.
		/// </summary>
		public float milesAwayOpacityMultiplier = 0.6f;

		/// <summary>
		/// Fade distances scale with the marker's world scale and grow for important cities: with
		/// raw 10/20 and scale 1, a selected city uses 20/40 instead.
		/// </summary>
		public float calculatedMinTextFadeDist { get { return rawMinTextFadeDist * cityScale * currentCityMultiplier; } }
		public float calculatedMaxTextFadeDist { get { return rawMaxTextFadeDist * cityScale * currentCityMultiplier; } }
		public float rawMinTextFadeDist = 10.0f;
		public float rawMaxTextFadeDist = 20.0f;
		public float importantTextFadeDistMultiplier = 2.0f;
		private float currentCityMultiplier
		{
			get
			{
				// Reference comparison of ICityInfo, as == on an interface type compares
				// references.
				bool isPlayerCurrent = player != null && player.currentCity == cityInfo;
				return isSelectedOrHovered || isPlayerCurrent ? importantTextFadeDistMultiplier : 1.0f;
			}
		}
		
		private float cityScale { get { return transform.lossyScale.Average(); } }

		private bool m_showCity = true;
		
		private bool m_showName = true;

		public bool showCity
		{
			get
			{
				return m_showCity;
			}
			
			set
			{
				// Hiding does not deactivate this object here; UpdateDotOpacity does that once the
				// dot has faded to zero. Showing reactivates at once so Update can run the
				// fade-in.
				if( m_showCity != value)
				{
					if( value)
					{
						gameObject.SetActive( true);
					}
					
					// the text handles its own activation (possibly won't be in an active state if value is true)
					if( m_textTrans != null)
					{
						// The label is parented to the UI canvas, not to this object, so it must
						// be toggled separately.
						m_textTrans.gameObject.SetActive( value);
					}
				}
				
				m_showCity = value;
			}
		}

		public bool showName
		{
			get { return m_showName; }
			
			set { m_showName = value; }
		}
		
		public bool showCityImage
		{
			// Forwards to the CityLandmarkImage found in Awake, so it is only usable after Awake.
			get { return m_cityLandmarkImage.showImage; }
			
			set { m_cityLandmarkImage.showImage = value; }
		}
		
		public bool isSelectedOrHovered { get { return isSelected || isHovered; } }

		private bool m_isSelected;
		
		public bool isSelected
		{
			get
			{
				return m_isSelected;
			}
			
			set
			{
				// Only the log depends on a change; the dot and state are refreshed on every set.
				if( isSelected != value)
				{
					Utils.Log( cityInfo.name + " " + (value ? "selected" : "deselected"));
				}
				
				m_isSelected = value;
				// The dot uses the selected flag to force full colour alpha; UpdateState itself
				// ignores selection.
				m_cityDot.isSelected = value;
				UpdateState();
			}
		}

		private bool m_isHovered;
		
		public bool isHovered
		{
			get
			{
				return m_isHovered;
			}
			
			set
			{
				// No change check, so every assignment refreshes the dot and recomputes the state.
				m_isHovered = value;
				m_cityDot.isHovered = value;
				
				UpdateState();
			}
		}

		private bool m_currentLocation;
		public bool isCurrentLocation
		{
			get { return m_currentLocation; }
			set
			{
				if( m_currentLocation != value)
				{
					m_currentLocation = value;
					UpdateState();
				}
			}
		}

		private bool m_isAvailableDestination;
		public bool isAvailableDestination
		{
			get { return m_isAvailableDestination; }
			set
			{
				if( m_isAvailableDestination != value)
				{
					m_isAvailableDestination = value;
					UpdateState();
				}
			}
		}

		private bool m_hasClue;
		public bool hasClue
		{
			get { return m_hasClue; }
			set
			{
				if( m_hasClue != value)
				{
					m_hasClue = value;
					UpdateState();
				}
			}
		}

		private bool m_isBeingDemonstrated;
		public bool isBeingDemonstrated
		{
			get
			{
				return m_isBeingDemonstrated;
			}
			set
			{
				// Does not affect which CityState is chosen; it makes CalculateDesiredNameOpacity
				// return full opacity and skip the distance cutoff.
				m_isBeingDemonstrated = value;
				UpdateState();
			}
		}
		
		private CityState m_currentState;
		public CityState currentState
		{
			get
			{
				return m_currentState;
			}

			set
			{
				m_currentState = value;
				// CityDot only refreshes its sprite and colour when the state actually differs.
				m_cityDot.cityDotState = value;
			}
		}
		
		private CityDot m_cityDot;
		private CityLandmarkImage m_cityLandmarkImage;

		/// <summary>
		/// Null before Start and after DestroyCityText; UpdateCityText does nothing while it is
		/// null.
		/// </summary>
		private RectTransform m_textTrans; // nil if the text doesn't exist
		private UnityEngine.UI.Text m_nameText;
		private UnityEngine.UI.Text m_infoText;
		
		public Vector3 cityEarthNormal
		{
			get
			{
				Vector2 location = cityInfo.location;
				// A world-space point on the globe; Start scales it by cityPosMultiplier before
				// converting it to a position and rotation.
				Vector3 world = GlobeMaths.CoordinatesToWorld( location);

				return world;
			}
		}
		
		private void Awake()
		{
			// The city prefab needs children named "Dot" and "CityImage"; both components are
			// cached here so property setters work before Start.
			GameObject dot = GameObjectExtensions.FindChildWithName( gameObject, "Dot");
			m_cityDot = dot.GetComponent<CityDot>();
			
			GameObject cityImage = GameObjectExtensions.FindChildWithName( gameObject, "CityImage");
			m_cityLandmarkImage = cityImage.GetComponent<CityLandmarkImage>();
		}
		
		// Use this for initialization
		void Start()
		{
			// Depends on cityInfo, which CityManager assigns after Instantiate but before this
			// first frame.
			Transform3 tr = GlobeMaths.WorldPosToTransform( cityPosMultiplier * cityEarthNormal);
			
			transform.localPosition = tr.translation;
			transform.localRotation = tr.rotation;
			
			CreateCityText();
			
			m_cityLandmarkImage.cityName = cityInfo.name;
		}
		
		// Update is called once per frame
		void Update()
		{
			UpdateCityText();
			UpdateDotOpacity();
		}

		void OnDestroy()
		{
			DestroyCityText();
		}

		static IGlobeView globeView { get { return Static.globeView; } }
		
		private void CreateCityText()
		{
			// A separate instance, reparented to the globe view's UI canvas with its local
			// transform kept.
			m_textTrans = Instantiate( cityTextPrefab);
			GameObject text = m_textTrans.gameObject;
			
			// give the thing an appropriate name for the inspector
			text.name = gameObject.name + " Text";
			
			m_textTrans.SetParentKeepingLocalTransform( globeView.uiCanvas.transform);
			
			// our text is rendered to the UI, so it needs to inherit that layer from the canvas - does this work in builds?
			gameObject.layer = globeView.uiCanvas.gameObject.layer;

			CityText cityText = text.GetComponent<CityText>();
			// CityText reads this back every frame to place the label via
			// CalculateCityTextPosition.
			cityText.city = this;

			GameObject name = GameObjectExtensions.FindChildWithName( text, "NameText");
			m_nameText = name.GetComponent<UnityEngine.UI.Text>();
			m_nameText.text = cityInfo.displayName.ToUpper();
			
			GameObject info = GameObjectExtensions.FindChildWithName( text, "InfoText");
			m_infoText = info.GetComponent<UnityEngine.UI.Text>();
			
			// Both texts start fully transparent so the first Updates fade them in, not pop them
			// in.
			m_nameText.color = m_nameText.color.WithA( 0);
			m_infoText.color = m_infoText.color.WithA( 0);
			
		}
		
		static IClock clock { get { return GameData.Static.clock; } }
		static Game.Player.IPlayer player { get { return GameData.Static.player; } }
		static Game.GlobeController globeController { get { return GameData.Static.game != null ? GameData.Static.game.globeController : null;  } }
		
		private void UpdateCityText()
		{
			if( m_textTrans != null)
			{
				// False means nothing to show, such as in zoomed camera mode. The old text is kept
				// and only its opacity goes to zero, so it fades out and does not vanish.
				bool updatedInfoText = UpdateInfoTextContents();
				
				// Detected from the text itself, e.g. "1,200 miles away", which sets the dimmer
				// opacity and smaller font below.
				bool isMilesAway = m_infoText.text.Contains( "miles away");
				
				float nameOpacity = CalculateDesiredNameOpacity();
				// The info line follows the name's opacity, so it never shows while the name is
				// hidden.
				float infoOpacity = updatedInfoText ? nameOpacity : 0.0f;
				
				infoOpacity *= isMilesAway ? milesAwayOpacityMultiplier : 1.0f;
				
				m_nameText.color = m_nameText.color.WithA( Utils.Maths.MoveTowards( m_nameText.color.a, nameOpacity, textFadeSpeed * Time.deltaTime));
				m_infoText.color = m_infoText.color.WithA( Utils.Maths.MoveTowards( m_infoText.color.a, infoOpacity, textFadeSpeed * Time.deltaTime));
				
				// Disabling fully transparent texts also stops CityText from repositioning the
				// label, since it only updates while a text is enabled.
				if( m_nameText.color.a > 0 || m_infoText.color.a > 0)
				{
					// UI appear to be not culled by OVR cameras when behind camera.
					bool showText = m_textTrans.position.z > 0;
					m_nameText.enabled = showText;
					m_infoText.enabled = showText;
				}
				else
				{
					m_nameText.enabled = false;
					m_infoText.enabled = false;
				}
				
				// London gets the larger font only until the game has begun.
				if( cityInfo.isLondon && GameData.Static.game != null && !GameData.Static.game.hasBegunGame)
				{
					m_nameText.fontSize = gameStartLondonFontSize;
				}
				else
				{
					m_nameText.fontSize = fontSize;
				}
				
				if (isMilesAway)
				{
					m_infoText.fontSize = milesFontSize;
				}
				else
				{
					m_infoText.fontSize = fontSize;
				}
			}
		}
		
		private void UpdateDotOpacity()
		{
			// The dot fades at a fixed one unit per second, independent of textFadeSpeed.
			float desiredDotAlpha = showCity ? 1f : 0f;
			m_cityDot.drawOpacity = Utils.Maths.MoveTowards( m_cityDot.drawOpacity, desiredDotAlpha, Time.deltaTime);
			// Once a hidden dot reaches zero the whole marker deactivates and Update stops; only
			// the showCity setter reactivates it.
			if (!showCity && m_cityDot.drawOpacity == 0)
			{
				gameObject.SetActive(false);
			}
		}
		
		private float CalculateDesiredNameOpacity()
		{
			// Stages: decide visibility (game start, London, behind camera, globe side), then
			// distance fade, then the non-selected multiplier, then the route filter.
			bool desiredToShow = showName;
			bool selectedOrHovered = isSelectedOrHovered;
			
			bool isPlayerCurrent = player != null ? player.currentCity == cityInfo : false;

			bool selectedHoveredOrCurrent = selectedOrHovered || isPlayerCurrent;

			bool explicitlyShowLondonName = false;
			
			// With no game object the game counts as begun, so ordinary cities are not held back.
			bool gameHasBegun = GameData.Static.game != null ? GameData.Static.game.hasBegunGame : true;
			if( cityInfo.isLondon)
			{
				if( GameData.Static.game != null)
				{
					// Show London's name from the start (unless we're zoomed in)
					explicitlyShowLondonName = !gameHasBegun && GameData.Static.game.globeCameraControls.mode != Game.GlobeCameraControls.Mode.Zoomed;
					
					// Before the game begins, London's name shows even if showName is false,
					// unless the camera is zoomed.
					desiredToShow |= explicitlyShowLondonName;
				}
			}
			else
			{
				// Every other city stays nameless until the game has begun.
				desiredToShow = desiredToShow && gameHasBegun;
			}
			// Applies to everything, including the explicitly shown London name.
			desiredToShow = desiredToShow && !isCityBehindCamera;

			// don't show the name if we're in the back of the earth
			// unless it's selected, we're trying to show stuff etc.
			if( desiredToShow)
			{
				// Important cities only need to be on the visible side of the globe; the others go
				// through the globe view's overlay test.
				if( selectedHoveredOrCurrent)
				{
					desiredToShow = globeView.IsNormalOnThisSideOfWorld( transform.up);
				}
				else
				{
					desiredToShow = globeView.ShouldShowOverlayWithEarthNormal( transform.up);
				}
			}
			
			if( !desiredToShow)
			{
				return 0.0f;
			}
			
			// Stays at MaxValue for the explicit London case, which skips the distance fade
			// entirely below.
			float sqrDist = float.MaxValue;
			
			if( desiredToShow && !explicitlyShowLondonName)
			{
				Vector3 moveVec = transform.position - Camera.main.transform.position;
				sqrDist = moveVec.sqrMagnitude;

				if( !isBeingDemonstrated && !selectedOrHovered)
				{
					// Only ordinary cities are cut off beyond the max fade distance; selected,
					// hovered and demonstrated names are never cut off by distance here.
					desiredToShow = moveVec.sqrMagnitude <= Utils.Maths.Square( calculatedMaxTextFadeDist);
				}
			}
			
			float result = 0f;
			
			
			if( desiredToShow)
			{
				if( isBeingDemonstrated)
				{
					// Returns before the non-selected multiplier and the route filter.
					return 1.0f;
				}

				float dist01 = 1.0f;
				
				if( !explicitlyShowLondonName)
				{
					float trueDist = Mathf.Sqrt( sqrDist);
					// Turns the camera distance into an opacity between the min and max fade
					// distances. The fade distances are 10 and 20 world units at scale 1, or 20
					// and 40 for important cities.
					dist01 = 1.0f - MathX.Normalize( calculatedMinTextFadeDist, calculatedMaxTextFadeDist, trueDist);
				}
				
				if( !selectedOrHovered)
				{
					dist01 *= nonSelectedOpacityMultiplier;
				}
				
				if( dist01 > 0.0f && globeController != null && player != null)
				{
					// With another city selected, unselected names other than the player's city
					// appear only on a route. That means the selected route or the current hover
					// route; a city on neither is set to 0.
					ICityInfo selectedCity = globeController.selectedCity != null ? globeController.selectedCity.cityInfo : null;
					
					// want only names of cities on the player's routes to show up
					if( dist01 > 0.0f 
					    && selectedCity != null
					    && selectedCity != player.currentCity
					    && !selectedOrHovered
					    && cityInfo != player.currentCity)
					{
						// With no best route computed the filter is skipped and the name keeps its
						// distance opacity.
						bool hasRoute = player.routeFinder != null && player.routeFinder.bestRoute != null;
						
						if( hasRoute)
						{
							bool isOnRoute = false;
							
							if( player.routeFinder.bestRoute.citiesOnRoute.Contains( cityInfo))
							{
								isOnRoute = true;
							}
							
							if( globeController.hoverCity != null
							    && player.hoverRouteFinder != null
							    && player.hoverRouteFinder.bestRoute != null
							    && player.hoverRouteFinder.bestRoute.citiesOnRoute.Contains( cityInfo))
							{
								isOnRoute = true;
							}
							
							if( !isOnRoute)
							{
								dist01 = 0f;
							}
						}
					}
				}
				
				result = dist01;
				
			}
			
			return result;
		}
		
		private string UpdateMilesInfo()
		{
			string result = null;
			// The first call only starts the timer and returns null, so the miles text first
			// appears on the next frame.
			if (showMilesInfoTimer == null)
			{
				showMilesInfoTimer = new Timer(showMilesInfoTime);
				showMilesInfoTimer.Start();
			}
			else if (showMilesInfoTimer.timerState == TimerState.Playing)
			{
				
				// The distance from the player's coordinates is rounded with RoundToSig to 2
				// significant figures. N0 then adds group separators and drops decimals, so 1,200
				// gives "1,200 miles away" in an English culture.
				float milesAway = GlobeMaths.SurfaceDistanceInMiles( GlobeMaths.SurfaceDistanceBetweenCoordinates( player.coordinates, cityInfo.location));
				
				milesAway = MathX.RoundToSig( milesAway, 2);
				result = string.Format( "{0:N0}", milesAway);
					
				result += " miles away";
			}
			
			return result;
		}

		private bool UpdateInfoTextContents()
		{
			bool showingMilesAway = false;

			string desiredInfoTextContents = null;
			
			string oldInfoTextContents = m_infoText.text;
			
			IPlayer player = GameData.Static.player;
			IGame game = GameData.Static.game;
			
			// Returning here leaves the miles timer untouched, so it resumes its state after
			// zooming out.
			if( game != null && (game.globeCameraControls.mode == Game.GlobeCameraControls.Mode.Zoomed))
			{
				return false;
			}

			ICityInfo currentCity = player != null ? player.currentCity : null;

			GameResources.MapData.RouteFinder.ComputedRoute hoverRoute = player != null ? (player.hoverRouteFinder != null ? player.hoverRouteFinder.bestRoute : null) : null;
			ICityInfo hoverCity = globeController != null && globeController.hoverCity != null ? globeController.hoverCity.cityInfo : null;
			
			ICityInfo selectedCity = globeController != null && globeController.selectedCity != null ? globeController.selectedCity.cityInfo : null;
			GameResources.MapData.RouteFinder.ComputedRoute selectedCityRoute = player != null ? (player.routeFinder != null ? player.routeFinder.bestRoute : null) : null;
			
			// The selected-city case takes priority; the hover case below only runs if this one
			// produced no text.
			if( selectedCity != null && selectedCity != currentCity)
			{
				if( player.currentCity == cityInfo)
				{
					if( selectedCityRoute != null && hoverRoute == null)
					{
						// Only while nothing is hovered; otherwise the hover branch below shows
						// the departure for the hover route.
						desiredInfoTextContents = "departs " + player.DescriptionOfDaysUntilNextSailingOf( selectedCityRoute.journeys.First());
					}
				}
				else if( selectedCity == cityInfo)
				{
					// show destination arrival, if it either differs from hover or we're not hovering
					
					if( selectedCityRoute != null)
					{
						int currentDay = (int)(clock.currentTime.days);
						
						// Arrival day numbers are one-based against the clock's day count.
						// Example: arrivalDayNumber 12 on day 9 gives 12 - 1 - 9 = 2 days.
						int daysUntilArrival = selectedCityRoute.arrivalDayNumber - 1 - currentDay;
						
						// Approximated routes get a wording of roughly how many days, not a
						// specific arrival day.
						if( selectedCityRoute.approximated)
						{
							desiredInfoTextContents = Calendar.ApproximateNumberOfDaysInWords( daysUntilArrival);
						}
						else
						{
							desiredInfoTextContents = Calendar.ArrivalDay( daysUntilArrival, player.dayOfWeek);
						}
					}
					else if( cityInfo == hoverCity)
					{
						showingMilesAway = true;
						desiredInfoTextContents = UpdateMilesInfo();
					}
				}
			}
			if( desiredInfoTextContents == null && hoverCity != null && hoverCity != currentCity)
			{
				if( player.currentCity == cityInfo)
				{
					if( hoverRoute != null)
					{
						desiredInfoTextContents = "departs " + player.DescriptionOfDaysUntilNextSailingOf( hoverRoute.journeys.First());
					}
				}
				else if( hoverCity == cityInfo)
				{
					// A hovered city that is also selected was already handled in the selected
					// branch.
					if( hoverCity != selectedCity)
					{
						if( hoverRoute != null)
						{
							int currentDay = (int)(clock.currentTime.days);
							
							int daysUntilArrival = hoverRoute.arrivalDayNumber - 1 - currentDay;
							
							if( hoverRoute.approximated)
							{
								desiredInfoTextContents = Calendar.ApproximateNumberOfDaysInWords( daysUntilArrival);
							}
							else
							{
								desiredInfoTextContents = Calendar.ArrivalDay( daysUntilArrival, player.dayOfWeek);
							}
						}
						else
						{
							showingMilesAway = true;
							desiredInfoTextContents = UpdateMilesInfo();
						}
					}
				}
			}
			
			// The timer is non-null here because UpdateMilesInfo ran this frame. When miles are
			// not shown it is discarded, so the next miles display again starts with one empty
			// frame.
			if( showingMilesAway)
			{
				showMilesInfoTimer.Loop();
			}
			else
			{
				showMilesInfoTimer = null;
			}

			// Overrides every other choice for London before the game starts, as long as the globe
			// controller asks for the prompt.
			if( cityInfo.isLondon && GameData.Static.game != null && !GameData.Static.game.hasBegunGame && GameData.Static.globeController.showClickLondonText )
			{
				desiredInfoTextContents = "Click to begin";
			}

			bool result = desiredInfoTextContents != null;
			
			// Null leaves the previous text in place so it can fade out; assignment happens only
			// on change.
			if( result)
			{
				if( desiredInfoTextContents != oldInfoTextContents)
				{
					m_infoText.text = desiredInfoTextContents;
				}
			}
			return result;
		}

		bool isCityBehindCamera
		{
			get
			{
				Camera main = Camera.main;
				// WorldToScreenPoint's z is the distance along the camera's forward axis in world
				// units, so anything behind the camera or nearer than the near plane counts as
				// behind.
				return main.WorldToScreenPoint( transform.position).z < main.nearClipPlane;
			}
		}

		void DestroyCityText()
		{
			m_nameText = null;
			m_infoText = null;
			
			if( m_textTrans != null)
			{
				// Needed because the label is a child of the canvas and would outlive this marker.
				Destroy( m_textTrans.gameObject);
				m_textTrans = null;
			}
		}
			

		public Vector3 CalculateCityTextPosition()
		{
			return CalculateCityTextPosition(Vector3.zero);
		}

		/// <summary>
		/// The offset is added in world space before conversion; CityText uses this to measure how
		/// far a world-up step moves on screen.
		/// </summary>
		public Vector3 CalculateCityTextPosition(Vector3 offset)
		{
			return globeView.WorldPositionToUIPosition(transform.position + offset);
		}

		public GameObject GetGameObject()
		{
			return gameObject;
		}

		/// <summary>
		/// Priority order: current location, then available destination, then clue, then normal;
		/// selection and hover never change the state.
		/// </summary>
		void UpdateState()
		{
			if (isCurrentLocation)
			{
				currentState = CityState.CurrentLocation;
			}
			else if (isAvailableDestination)
			{
				currentState = CityState.AvailableDestination;
			}
			else if (hasClue)
			{
				currentState = CityState.HasClue;
			}
			else
			{
				currentState = CityState.Normal;
			}
		}
	}
}

/*
 * Owns the scene objects for journeys on the globe and two floating ticket-price labels, one for
 * the selected city and one for the hovered city. Start creates one Journey per entry in mapData
 * and records it in _journeyMap keyed by its IJourneyInfo. CreateJourney and DestroyJourney keep
 * that map and the scene in step, and the lookup getters read only the map. Each Update
 * repositions or hides the two cost icons from the controller's current city choice.
 */
using Game;
using Game.Player;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System.Collections.Generic;
using GameData;
using GameData.Multiplayer;
using GameData.Journeys;
using GameResources;
using GameResources.MapData;

namespace GameViews.Globe.Impl
{
	public class JourneyManager : MonoBehaviour, IJourneyManager
	{
		public JourneyCostIcon journeyCostIconPrefab;
		public Transform earthTransform;

		/// <summary>
		/// Forwards to the container, so mapData must be filled before Start reads it.
		/// </summary>
		public IMapData mapData { get { return _mapData.Result; } set { _mapData.Result = value; } }
		public IMapDataContainer _mapData;
		public Transform journeyPrefab;
		public GradientMap gradientMap;
		public Clock gameClock;
		private GlobeView _globeView;

		private JourneyCostIcon _selectedJourneyCostIcon;
		private JourneyCostIcon _hoveredJourneyCostIcon;

		private Dictionary<IJourneyInfo, IJourneyMutable> _journeyMap = new Dictionary<IJourneyInfo, IJourneyMutable>();
		private ICustomJourneyManagerMutable _customJourneyManager;

		#region Unity Lifecycle
		static WeakReference<JourneyManager> _instance = new WeakReference<JourneyManager>();
		/// <summary>
		/// Set by the most recent Awake, so with several managers only the last one is returned.
		/// </summary>
		public static JourneyManager instance { get { return _instance.Target; } }

		void Awake()
		{
			_instance.Target = this;
			// Requires the GlobeView component on this object's grandparent; the cost icons are
			// parented to its UI canvas.
			_globeView = gameObject.GetParent().GetParent().GetComponent<GlobeView>();
			_customJourneyManager = gameObject.GetComponentWhichImplements<ICustomJourneyManagerMutable>();
		}

		void Start()
		{
			// Create data objects
			var journeyInfos = mapData.journeys;
			foreach (var keyJourney in journeyInfos)
			{
				var journeyInfo = keyJourney.Value;
				CreateJourney(journeyInfo);
			}

			CreateSelectedJourneyCostIcon();
			CreateHoveredJourneyCostIcon();
		}

		void Update()
		{
			UpdateSelectedJourneyCostIcon();
			UpdateHoveredJourneyCostIcon();
		}
		#endregion

		public IJourney GetJourneyWithName(string name)
		{
			var journeyInfo = mapData.journeys.GetOrDefault(name);
			return journeyInfo != null ? GetJourney(journeyInfo) : null;
		}

		#region IJourneyManager
		public Journey CreateJourney(IJourneyInfo journeyInfo)
		{
			var t = Instantiate(journeyPrefab);
			var journey = t.GetComponent<Journey>();

			journey.transform.SetParentKeepingLocalTransform(transform);
			journey.name = journeyInfo.name;
			journey.owner = this;
			journey.journeyInfo = journeyInfo;
			// Indexing rather than Add lets a second journey for the same info replace the first
			// in the map, while the first object stays in the scene.
			_journeyMap[journeyInfo] = journey;

			return journey;
		}

		public void DestroyJourney(Journey journey)
		{
			// The entry is removed before Destroy so lookups stop returning the journey at once;
			// Unity only destroys the object at the end of the frame.
			_journeyMap.Remove(journey.journeyInfo);
			Destroy(journey.gameObject);
		}
		#endregion
		
		#region Journey Cost Icons
		void CreateSelectedJourneyCostIcon()
		{
			_selectedJourneyCostIcon = Instantiate(journeyCostIconPrefab);
			_selectedJourneyCostIcon.transform.SetParentKeepingLocalTransform(_globeView.uiCanvas.transform);
			_selectedJourneyCostIcon.name = "SelectedJourneyCostIcon";
		}

		void UpdateSelectedJourneyCostIcon()
		{
			ICityInfo selectedJourneyDestinationCity =
				globeController != null && globeController.selectedCity != null ? globeController.selectedCity.cityInfo : null;
			UpdateJourneyCostIcon(_selectedJourneyCostIcon, selectedJourneyDestinationCity);
		}

		void CreateHoveredJourneyCostIcon()
		{
			_hoveredJourneyCostIcon = Instantiate(journeyCostIconPrefab);
			_hoveredJourneyCostIcon.transform.SetParentKeepingLocalTransform(_globeView.uiCanvas.transform);
			_hoveredJourneyCostIcon.name = "HoveredJourneyCostIcon";
		}

		void UpdateHoveredJourneyCostIcon()
		{
			ICityInfo hoveredJourneyDestinationCity =
				globeController != null && globeController.hoverCity != null ? globeController.hoverCity.cityInfo : null;
			UpdateJourneyCostIcon(_hoveredJourneyCostIcon, hoveredJourneyDestinationCity);
		}

		void UpdateJourneyCostIcon(JourneyCostIcon costIcon, ICityInfo targetCity)
		{
			// The icon shows only when there is a target city, a player, a journey to that city
			// and a ticket cost above zero; every other case hides it.
			IJourneyInfo journeyInfo = targetCity != null && player != null ? player.CurrentAvailableJourneyFor(targetCity) : null;
			if (journeyInfo != null)
			{
				var cost = journeyData != null ? journeyData.CostOfTicketForJourney(journeyInfo) : MoneyValue.zero;
				if (cost > MoneyValue.zero)
				{
					// Anchors the label at the journey's midpoint, so a surfaceDistance of 1.2
					// asks for the point at 0.6. The result is converted through this object's
					// transform rather than earthTransform.
					var coordinates = journeyInfo.GetCoordinatesAtDistance(.5f * journeyInfo.surfaceDistance);
					var worldDir = GlobeMaths.CoordinatesToWorld(coordinates);
					worldDir = transform.TransformPoint(worldDir);
					costIcon.targetJourney = journeyInfo;
					costIcon.screenPos = globeView.WorldPositionToUIPosition(worldDir);
					// A journey available to the player but not among those it can leave on now is
					// shown with the Unavailable scheme.
					costIcon.colourScheme =
						player == null || player.journeysAvailableToLeaveNow.Contains(journeyInfo)
							? JourneyCostIcon.ColourScheme.Normal
							: JourneyCostIcon.ColourScheme.Unavailable;
					costIcon.cost = cost;
					costIcon.isShown = true;
				}
				else
				{
					costIcon.isShown = false;
				}
			}
			else
			{
				costIcon.isShown = false;
			}
		}
		#endregion

		#region Misc Getters
		public IJourney GetJourney(IJourneyInfo journeyInfo)
		{
			IJourneyMutable journey;
			return _journeyMap.TryGetValue(journeyInfo, out journey) ? journey : null;
		}

		public IDictionary<IJourneyInfo, IJourney> journeys
		{
			get
			{
				// Builds a fresh read-only copy on every access, converting each IJourneyMutable
				// value to IJourney; code in loops should keep the result rather than read the
				// property again.
				var t = new Dictionary<IJourneyInfo, IJourney>();
				foreach (var keyValue in _journeyMap)
				{
					t.Add(keyValue.Key, keyValue.Value);
				}
				return t.AsReadOnly();
			}
		}

		public IDictionary<IJourneyInfo, IJourneyMutable> mutableJourneys
		{
			get
			{
				return _journeyMap.AsReadOnly();
			}
		}

		public ICustomJourneyManager customJourneyManager
		{
			get { return _customJourneyManager; }
		}

		public ICustomJourneyManagerMutable customJourneyManagerMutable
		{
			get { return _customJourneyManager; }
			set
			{
				// Resets the outgoing manager before replacing it, and assigning the same instance
				// still resets it.
				_customJourneyManager.Reset();
				_customJourneyManager = value;
			}
		}
		#endregion

		#region Dependency Getters
		static IGameData gameData { get { return GameData.Static.gameData; } }
		static IPlayer player { get { return gameData.player; } }
		static GlobeController globeController { get { return GameData.Static.game != null ? GameData.Static.game.globeController : null; } }
		static IJourneyData journeyData { get { return GameData.Static.journeyData; } }
		static IGlobeView globeView { get { return Static.globeView; } }
		#endregion
	}
}

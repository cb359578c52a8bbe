using System.Collections.Generic;
using System.Linq;
using GameData;
using GameData.Clues;
using GameData.Journeys;
using GameData.Multiplayer;
using GameResources.Items;
using GameResources.MapData;
using GameResources.MapData.RouteFinder;
using Game.Luggage;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Time = Utils.Time;
using LogType = Utils.LogType;

namespace Game.Player
{
	/// <summary>
	/// The traveller, on the player prefab. Money is kept by the money service and time by the
	/// clock; the story's counters and flags are read from its state, and the story reports its
	/// variable changes here. Everything else the player knows is saved under the key "player".
	/// </summary>
	public class Player : MonoBehaviour, IPlayer, Teltedor.IStoryVariableObserver, Utils.Save.ICustomSave
	{
		const int kInkHealthPerHealthPoint = 100;
		const int kMaximumHealth = 100;
		const int kStartingMoneyInPounds = 4000;
		const int kStartingSuitcases = 2;
		const int kMaximumBribeDays = 3;
		const float kBribeFractionOfTicketPerDay = 0.25f;
		const float kTravelRealSecondsPerGameHour = GameData.Constants.Time.kTimeJourneyMinimumMinutesPerDayWithoutUI * 60f / 24f;

		// Story variables the player reads or reacts to.
		const string kInkHealth = "health";
		const string kInkMoney = "money";
		const string kInkWithoutFogg = "without_fogg";
		const string kInkCanBeg = "can_beg";
		const string kInkUsedHotel = "used_hotel";
		const string kInkBankDisabled = "bank_disabled";
		const string kInkBankFundsDay = "bank_funds_day";
		const string kInkCharacter = "character";
		const string kInkProfitableSales = "profitable_sales";

		PlayerState _state;
		string _currentCityName;
		ActiveJourney _activeJourney;
		RouteHistory _routeHistory;
		List<Suitcase> _suitcases;
		int _healthInInk;
		bool _haveDied;
		MoneyValue _amountSpentOnTrip;
		List<string> _exploredCityNames;
		List<Clue> _clues;
		bool _storyContentSeenForExplore;
		bool _firstMarketVisit;
		bool _tutorialisedTimeSkip;
		int _lastTravelDay;
		List<string> _itemsBoughtInCity;
		Dictionary<string, MoneyValue> _purchasePrices;
		Dictionary<string, int> _extraLuggage;
		string _bribedJourneyName;
		Time _bribedDepartureTime;
		int _journeysAvailableNowHash;

		DynamicEventHelper _eventHelper = new DynamicEventHelper();

		#region Unity

		void Awake()
		{
			// Every collection is made here, so an instance never shares one with its prefab.
			_state = PlayerState.City;
			_routeHistory = new RouteHistory();
			_suitcases = new List<Suitcase>();
			_exploredCityNames = new List<string>();
			_clues = new List<Clue>();
			_itemsBoughtInCity = new List<string>();
			_purchasePrices = new Dictionary<string, MoneyValue>();
			_extraLuggage = new Dictionary<string, int>();
			_healthInInk = kMaximumHealth * kInkHealthPerHealthPoint;

			_eventHelper.AddListener("MarketRequestedClose", (source, args) => _firstMarketVisit = true);
			// A clock tap or a menu choice has passed its time: the menu follows the new hour.
			_eventHelper.AddListener(GameData.Constants.kEvent_ClockFinishedTimeCommandOnLayer, (source, args) =>
			{
				if ((ClockLayer)args.data["layer"] == ClockLayer.ClockTapSkip)
					DynamicEvent.Raise("PlayerSkippedClock");
			});
		}

		void OnDestroy()
		{
			_eventHelper.RemoveAllListeners();
		}

		void Update()
		{
			if (_state != PlayerState.City && _activeJourney != null && !_haveDied)
			{
				UpdateJourney();
			}

			// Departures come and go as time passes, and the departure view listens for it.
			int availableNowHash = 0;
			foreach (var journey in journeysAvailableToLeaveNow)
			{
				availableNowHash = availableNowHash * 31 + journey.name.GetHashCode();
			}
			if (availableNowHash != _journeysAvailableNowHash)
			{
				_journeysAvailableNowHash = availableNowHash;
				DynamicEvent.Raise("PlayerJourneyAvailabilityChanged");
			}
		}

		/// <summary>
		/// Follows the clock along the journey: a health change for each of its days (the departure day the first),
		/// the story points as they fall due, then arrival.
		/// </summary>
		void UpdateJourney()
		{
			var now = clock.currentTime;
			var journeyWithTiming = _activeJourney.journeyWithTiming;

			_activeJourney.overallProgress = now <= _activeJourney.startTime ? 0.0 : System.Math.Min(1.0, journeyWithTiming.ProgressAtTime(now));

			while (_lastTravelDay < dayNumber && !_haveDied)
			{
				_lastTravelDay++;
				var journey = _activeJourney.journey;
				ChangeHealthInInk(journeyData.HealthEffectPerDayOfJourney(journey) + (int)journeyData.HealthBoostPerDayOfBestItemSet(journey));
			}

			if (_haveDied)
				return;

			var timeOfNextStoryChunk = _activeJourney.timeOfNextStoryChunk;
			if (timeOfNextStoryChunk != Time.maxValue && now >= timeOfNextStoryChunk)
			{
				if (_activeJourney.departureContentPending)
					_activeJourney.seenDepartureContent = true;
				else
					_activeJourney.journeyStorySectionsTold++;

				DynamicEvent.Raise("PlayerJourneyStoryPoint", new Dictionary<string, object> {
					{ "journey", _activeJourney.journey },
					{ "section", _activeJourney.journeyStorySectionsTold }
				});
			}

			if (now >= _activeJourney.arrivalTime)
			{
				ArriveAtDestination();
			}
		}

		void ArriveAtDestination()
		{
			var city = _activeJourney.destinationCity;

			_routeHistory.AddItemWithJourneyWithTimeScale(_activeJourney.journeyWithTiming, 1.0);
			_activeJourney = null;
			_currentCityName = city.name;
			_itemsBoughtInCity.Clear();
			_storyContentSeenForExplore = false;

			DynamicEvent.Raise("PlayerRouteHistoryChanged");
			state = PlayerState.City;
			DynamicEvent.Raise("PlayerArrivedAtCity", new Dictionary<string, object> { { "city", city } });
		}

		#endregion

		#region Travel

		public PlayerState state
		{
			get { return _state; }
			private set
			{
				if (_state != value)
				{
					_state = value;
					DynamicEvent.Raise("PlayerChangedState", new Dictionary<string, object> { { "state", value } });
				}
			}
		}

		public ICityInfo currentCity
		{
			get { return _currentCityName != null ? mapData.cities[_currentCityName] : null; }
		}

		public ICityInfo nextScheduledCity
		{
			get { return _activeJourney != null ? _activeJourney.destinationCity : currentCity; }
		}

		public IActiveJourneyMutable activeJourney { get { return _activeJourney; } }

		public Vector2 coordinates
		{
			get
			{
				if (_activeJourney != null)
					return _activeJourney.coordinates;
				var city = currentCity;
				return city != null ? city.location : Vector2.zero;
			}
		}

		public string currentTransportType
		{
			get { return _activeJourney != null ? _activeJourney.journey.info.transportType : null; }
		}

		public string mostRecentTransportType
		{
			get
			{
				var lastItem = _routeHistory.lastHistoryItem;
				return currentTransportType ?? (lastItem != null ? lastItem.journey.info.transportType : null);
			}
		}

		public bool allTravelDisabled { get { return _haveDied; } }

		public bool allowJourneyUI { get { return _state == PlayerState.Travelling; } }

		/// <summary>
		/// The small hours in a city, before rough sleepers are moved on.
		/// </summary>
		public bool nightActive
		{
			get { return _state == PlayerState.City && clock.currentTimeOfDay < Constants.kTimeToForceRoughSleeping; }
		}

		public bool canAttendToFogg
		{
			get { return _activeJourney != null && !withoutFogg && !_activeJourney.haveTalkedToFogg; }
		}

		/// <summary>
		/// Once a game, Fogg points out that the clock can be tapped to pass the time.
		/// </summary>
		public void TutorialiseTimeSkip()
		{
			if (!_tutorialisedTimeSkip)
			{
				_tutorialisedTimeSkip = true;
				DynamicEvent.Raise("AddFoggSpeechBubbleToQueue", new Dictionary<string, object> {
					{ "string", "If we have to wait, we can tap the clock to pass the time." }
				});
			}
		}

		public bool backInLondon
		{
			get
			{
				var city = currentCity;
				return city != null && city.isLondon && !_routeHistory.isEmpty;
			}
		}

		public IRouteHistory routeHistory { get { return _routeHistory; } }

		public RouteFinder routeFinder { get; set; }

		public RouteFinder hoverRouteFinder { get; set; }

		public void CreateRouteTo(ICityInfo city)
		{
			routeFinder = CreateRouteFinderTo(city);
		}

		public void CreateHoverRouteTo(ICityInfo city)
		{
			hoverRouteFinder = CreateRouteFinderTo(city);
		}

		/// <summary>
		/// Routes use the journeys the player knows of; those leaving the start city have exact
		/// timings, the others are estimated by the route finder.
		/// </summary>
		RouteFinder CreateRouteFinderTo(ICityInfo city)
		{
			var startCity = nextScheduledCity;
			if (startCity == null || city == null)
				return null;

			var visibleJourneys = visibleJourneysWorldwide;
			var initData = new RouteFinder.InitData();
			initData.startCity = startCity;
			initData.endCity = city;
			initData.startDayNumber = _activeJourney != null ? _activeJourney.arrivalDayNumber : dayNumber;
			initData.visibleJourneys = visibleJourneys;
			initData.playthroughIndex = game.numberOfCompletions;
			initData.isSpecificInformationAvailableForJourneyCallback = journey => visibleJourneys.Contains(journey);
			initData.daysUntilNextSailingAboardStartJourneyCallback = DaysUntilNextSailingOf;
			initData.daysUntilNextSailingAfterCallback = DaysUntilSailingAfter;
			return new RouteFinder(initData);
		}

		public bool HaveClueAboutCity(ICityInfo city)
		{
			return CluesForCity(city).Count > 0;
		}

		/// <summary>
		/// The outbound journeys of every city explored, and of the city the player is in.
		/// </summary>
		public ICollection<IJourneyInfo> visibleJourneysWorldwide
		{
			get
			{
				var cityNames = new HashSet<string>(_exploredCityNames);
				if (_currentCityName != null)
					cityNames.Add(_currentCityName);

				var journeys = new HashSet<IJourneyInfo>();
				foreach (var cityName in cityNames)
				{
					ICityInfo city;
					if (mapData.cities.TryGetValue(cityName, out city))
						journeys.UnionWith(city.outboundJourneys.Where(IsJourneyAvailable));
				}
				return journeys;
			}
		}

		public ICollection<IJourneyInfo> currentAvailableJourneys
		{
			get
			{
				var city = _state == PlayerState.City ? currentCity : null;
				return city != null ? city.outboundJourneys.Where(IsJourneyAvailable).ToList() : new List<IJourneyInfo>();
			}
		}

		public ICollection<ICityInfo> availableDestinationCities
		{
			get { return currentAvailableJourneys.Select(journey => journey.destinationCity).Distinct().ToList(); }
		}

		public ICollection<IJourneyInfo> journeysAvailableToLeaveNow
		{
			get { return currentAvailableJourneys.Where(journey => DaysUntilNextSailingOf(journey) == 0).ToList(); }
		}

		public ICollection<IJourneyInfo> journeysAvailableToLeaveLater
		{
			get { return currentAvailableJourneys.Where(journey => DaysUntilNextSailingOf(journey) > 0).ToList(); }
		}

		public IJourneyInfo CurrentAvailableJourneyFor(ICityInfo destinationCity)
		{
			return currentAvailableJourneys.FirstOrDefault(journey => journey.destinationCity == destinationCity);
		}

		/// <summary>
		/// Today counts while its departure is still to come; a bribed departure replaces the
		/// timetable.
		/// </summary>
		public int DaysUntilNextSailingOf(IJourneyInfo journey)
		{
			if (IsBribed(journey))
				return (int)_bribedDepartureTime.days - dayNumber;
			return DaysUntilSailingAfter(clock.currentTime, journey);
		}

		public string DescriptionOfDaysUntilNextSailingOf(IJourneyInfo journey)
		{
			return TextGen.Calendar.DescribeTimeToDeparture(DaysUntilNextSailingOf(journey), (int)journey.info.departureTime.hours, journey.info.isFlexiblyTimed, false);
		}

		public Time TimeUntilNextDepartureOf(IJourneyInfo journey, bool normalizeIfInPast)
		{
			var timeUntilDeparture = NextDepartureTimeOf(journey) - clock.currentTime;
			return (normalizeIfInPast && timeUntilDeparture < Time.zero) ? Time.zero : timeUntilDeparture;
		}

		public int ExtraLuggageForJourney(IJourneyInfo journey)
		{
			int extraLuggage;
			return _extraLuggage.TryGetValue(journey.name, out extraLuggage) ? extraLuggage : 0;
		}

		public void AddExtraLuggageToJourney(IJourneyInfo journey)
		{
			_extraLuggage[journey.name] = ExtraLuggageForJourney(journey) + journey.info.luggage.extraLuggage.extraCapacity;
		}

		/// <summary>
		/// Only a journey that leaves the current city today can be begun. The clock then runs at
		/// travelling speed until arrival.
		/// </summary>
		public void BeginJourney(IJourneyInfo journey)
		{
			if (_state != PlayerState.City || !journeysAvailableToLeaveNow.Contains(journey))
			{
				Utils.Log(LogType.Warning, "Player: cannot begin journey " + journey.name + " as it does not leave from here today.");
				return;
			}

			var departureTime = NextDepartureTimeOf(journey);
			var arrivalTime = Time.ForDays(departureTime.days + journey.info.numberOfDays - 1) + journey.info.arrivalTime;
			arrivalTime = Time.Max(arrivalTime, departureTime + Time.ForHours(1L));

			_activeJourney = new ActiveJourney(journey, departureTime, arrivalTime);
			_lastTravelDay = dayNumber - 1;
			_currentCityName = null;
			_extraLuggage.Clear();
			_bribedJourneyName = null;
			routeFinder = null;
			hoverRouteFinder = null;

			clock.PassTimeUntilGameTime(arrivalTime, kTravelRealSecondsPerGameHour, ClockLayer.Default);

			DynamicEvent.Raise("PlayerBeganTravellingTo", new Dictionary<string, object> {
				{ "city", journey.destinationCity },
				{ "journey", journey }
			});
			DynamicEvent.Raise("PlayerChangedTransport", new Dictionary<string, object> { { "transportType", currentTransportType } });
			state = PlayerState.Travelling;
		}

		/// <summary>
		/// Refuses, changing nothing, when the amount is more than the player has.
		/// </summary>
		public bool SpendMoney(MoneyValue amount)
		{
			if (amount > money)
				return false;

			moneyService.AddMoneyToAvailableCash(-amount);
			_amountSpentOnTrip += amount;
			return true;
		}

		public void TeleportPlayerTo(ICityInfo city)
		{
			if (_activeJourney != null)
			{
				clock.CancelTimeCommandForLayer(ClockLayer.Default);
				_activeJourney = null;
			}
			_currentCityName = city.name;
			_itemsBoughtInCity.Clear();
			_storyContentSeenForExplore = false;
			routeFinder = null;
			hoverRouteFinder = null;

			state = PlayerState.City;
			DynamicEvent.Raise("PlayerArrivedAtCity", new Dictionary<string, object> { { "city", city } });
		}

		public void SetMoney(MoneyValue money)
		{
			moneyService.SetCurrentAvailableCash(money);
		}

		public bool TrySkipHour()
		{
			if (!canSkipHour)
				return false;

			clock.PassTimeForPeriod(Time.ForHours(1L), GameData.Constants.Time.kTimeSkipClockTapSecondsPerGameHour, ClockLayer.ClockTapSkip);
			return true;
		}

		public bool canSkipHour
		{
			get { return _state == PlayerState.City && !allTravelDisabled && !clock.IsLayerActive(ClockLayer.ClockTapSkip); }
		}

		/// <summary>
		/// A new trip: London at noon on day one, with full health, the starting money and empty
		/// suitcases.
		/// </summary>
		public void SetupInLondon()
		{
			clock.CancelTimeCommandForLayer(ClockLayer.Default);
			clock.currentTime = Time.ForDays(1L) + Time.ForHours(12L);

			SetMoney(MoneyValue.ForPounds(kStartingMoneyInPounds));
			_suitcases.Clear();
			for (int i = 0; i < kStartingSuitcases; i++)
			{
				_suitcases.Add(new Suitcase());
			}
			_currentCityName = mapData.cities.Values.First(city => city.isLondon).name;

			health = kMaximumHealth;
			state = PlayerState.City;
			DynamicEvent.Raise("PlayerChangedState", new Dictionary<string, object> { { "state", _state } });
		}

		public bool dateLineCrossedAndReported { get { return _routeHistory.crossesDateLine; } }

		#endregion

		#region Explore and clues

		public IList<string> exploredCityNames
		{
			get { return new List<string>(_exploredCityNames); }
			set { _exploredCityNames = new List<string>(value); }
		}

		public bool storyContentSeenForExplore
		{
			get { return _storyContentSeenForExplore; }
			set { _storyContentSeenForExplore = value; }
		}

		/// <summary>
		/// The clues told so far about the city, that is about it alone or about a journey, route
		/// or market that it is one end of.
		/// </summary>
		public IList<Clue> CluesForCity(ICityInfo city)
		{
			return _clues.Where(clue => clue.city == city || (clue.citiesOfClue != null && clue.citiesOfClue.Contains(city))).ToList();
		}

		/// <summary>
		/// Keeps a clue the player is told; no clue (null) is nothing to keep.
		/// </summary>
		public void AddClue(Clue clue)
		{
			if (clue != null)
				_clues.Add(clue);
		}

		public bool canConverseToday
		{
			get { return _activeJourney != null && _activeJourney.ConverseCharacterDataOnDay(dayNumber - _activeJourney.startDayNumber) != null; }
		}

		public bool canBeg { get { return _state == PlayerState.City && (money <= MoneyValue.zero || ValueOfInkFlag(kInkCanBeg)); } }

		public bool canStayInHotel
		{
			get
			{
				var city = currentCity;
				return city != null && city.hasHotel && money > MoneyValue.zero;
			}
		}

		public string currentCharacter
		{
			get
			{
				var character = storyVariable(kInkCharacter);
				return character != null ? character.ToString() : null;
			}
		}

		#endregion

		#region Status

		public int health
		{
			get { return HealthFromInkHealth(_healthInInk); }
			set { ChangeHealthInInk(value * kInkHealthPerHealthPoint - _healthInInk); }
		}

		public int healthInInk { get { return _healthInInk; } }

		public int HealthFromInkHealth(int inkHealth)
		{
			return inkHealth / kInkHealthPerHealthPoint;
		}

		/// <summary>
		/// Health stays between none and full. Reaching none ends the trip: the player has died and
		/// the clock stops following the journey.
		/// </summary>
		void ChangeHealthInInk(int change)
		{
			_healthInInk = Mathf.Clamp(_healthInInk + change, 0, kMaximumHealth * kInkHealthPerHealthPoint);
			DynamicEvent.Raise("PlayerHealthChangedTo", new Dictionary<string, object> { { "health", health } });

			if (_healthInInk == 0 && !_haveDied)
			{
				_haveDied = true;
				clock.CancelTimeCommandForLayer(ClockLayer.Default);
				DynamicEvent.Raise("PlayerChangedState", new Dictionary<string, object> { { "state", _state } });
			}
		}

		public bool withoutFogg { get { return ValueOfInkFlag(kInkWithoutFogg); } }

		public MoneyValue money { get { return moneyService.GetCurrentAvailableCash(); } }

		public void GainMoney(MoneyValue amount)
		{
			moneyService.AddMoneyToAvailableCash(amount);
		}

		public MoneyValue amountSpentOnTrip { get { return _amountSpentOnTrip; } }

		public bool haveDied { get { return _haveDied; } }

		public bool completedRunthrough { get { return backInLondon; } }

		public void SetClockPaused(bool paused)
		{
			// Stops the game's clock only: unlike a full-screen pause, the engine's time goes on (the
			// overview plays the trail on the globe behind it).
			if (paused)
				clock.PauseTime(ClockLayer.PlayerPause);
			else
				clock.CancelTimeCommandForLayer(ClockLayer.PlayerPause);
		}

		public bool won { get { return completedRunthrough && dayNumberAdjustedForDateLine <= 80; } }

		public string descriptionOfSituation
		{
			get
			{
				var city = currentCity;
				var place = city != null ? "in " + city.displayName : "travelling to " + nextScheduledCity.displayName;
				return string.Format("Day {0}, {1}", dayNumberAdjustedForDateLine, place);
			}
		}

		public string playerName
		{
			get { return (game != null && game.store != null) ? game.store.userDisplayName : null; }
		}

		public int dayNumber { get { return (int)clock.currentTime.days; } }

		/// <summary>
		/// Crossing the date line eastwards gains a day, so the trip counts one day fewer.
		/// </summary>
		public int dayNumberAdjustedForDateLine
		{
			get { return dateLineCrossedAndReported ? dayNumber - 1 : dayNumber; }
		}

		public GameData.Constants.Weekday dayOfWeek
		{
			get { return GameData.Static.gameData.DayOfWeekFromDayNumber(dayNumberAdjustedForDateLine); }
		}

		public int numberOfCitiesVisited
		{
			get { return _routeHistory.isEmpty ? 1 : _routeHistory.citiesOnRoute.Distinct().Count(); }
		}

		public bool usedAHotel { get { return ValueOfInkFlag(kInkUsedHotel); } }

		public IList<IIncident> historyOfIncidents
		{
			get { return GameData.Static.multiplayerData != null ? GameData.Static.multiplayerData.localIncidents : new List<IIncident>(); }
		}

		public bool firstMarketVisit { get { return _firstMarketVisit; } }

		public int ValueOfInkCounter(string variableName)
		{
			var value = storyVariable(variableName);
			return Teltedor.LogicValue.ObjectIsNumber(value) ? System.Convert.ToInt32(value) : 0;
		}

		public bool ValueOfInkFlag(string variableName)
		{
			var value = storyVariable(variableName);
			if (value is bool)
				return (bool)value;
			return ValueOfInkCounter(variableName) != 0;
		}

		object storyVariable(string variableName)
		{
			var story = game != null ? game.story : null;
			return (story != null && story.state != null) ? story.state.GetVariable(variableName) : null;
		}

		/// <summary>
		/// The story sets the player's health (in ink units) and money (in pounds) through these
		/// variables; the other counters and flags are read when asked for.
		/// </summary>
		public void OnVariableChanged(string variableName, object value)
		{
			if (!Teltedor.LogicValue.ObjectIsNumber(value))
				return;

			if (variableName == kInkHealth)
				ChangeHealthInInk(System.Convert.ToInt32(value) - _healthInInk);
			else if (variableName == kInkMoney)
				SetMoney(MoneyValue.ForPounds(System.Convert.ToInt64(value)));
		}

		#endregion

		#region Bank

		int bankFundsDay { get { return ValueOfInkCounter(kInkBankFundsDay); } }

		public bool bankIsAvailable
		{
			get
			{
				var city = currentCity;
				return city != null && city.hasBank && !cityBankDisabled && !bankIsShut && !bankTransferInProgress;
			}
		}

		/// <summary>
		/// Banks open on weekdays, from the city's opening time to the common closing time.
		/// </summary>
		public bool bankIsShut
		{
			get
			{
				var city = currentCity;
				if (city == null)
					return true;
				var weekday = dayOfWeek;
				var timeOfDay = clock.currentTimeOfDay;
				return weekday == GameData.Constants.Weekday.Saturday || weekday == GameData.Constants.Weekday.Sunday
					|| timeOfDay < GameData.Static.cities.BankOpeningTimeForCity(city) || timeOfDay > GameData.Constants.kBankClosingTime;
			}
		}

		public int bankDaysToWait { get { return Mathf.Max(0, bankFundsDay - dayNumber); } }

		public bool bankFundsReady { get { return bankFundsDay > 0 && bankFundsDay <= dayNumber; } }

		public bool bankTransferInProgress { get { return bankFundsDay > dayNumber; } }

		public bool cityBankDisabled { get { return ValueOfInkFlag(kInkBankDisabled); } }

		#endregion

		#region Market and luggage

		public IMarket marketForCurrentCity
		{
			get { return currentCityHasMarket ? markets.MarketForCity(currentCity) : null; }
		}

		public bool marketIsAvailableInCurrentCity { get { return _state == PlayerState.City && currentCityHasMarket; } }

		public bool marketIsShut
		{
			get
			{
				var timeOfDay = clock.currentTimeOfDay;
				return timeOfDay < GameData.Constants.kMarketOpeningTime || timeOfDay >= GameData.Constants.kMarketClosingTime;
			}
		}

		public bool currentCityHasMarket
		{
			get
			{
				var city = currentCity;
				return city != null && city.hasMarket;
			}
		}

		/// <summary>
		/// Carried items that would sell at a profit in the city, against what was paid for them.
		/// </summary>
		public ICollection<IItem> ItemsWorthSellingIn(ICityInfo city, GenerousCriteria generousCriteria)
		{
			var result = new HashSet<IItem>();
			if (city == null || !city.hasMarket)
				return result;

			foreach (var suitcase in _suitcases)
			{
				foreach (var inventoryItem in suitcase.contents)
				{
					var item = inventoryItem.item;
					var salePrice = markets.SalePriceOfItemInCity(item, city) * item.stats.baseQuantity;
					if (markets.IsConsideredProfitableBuyingAndSellingItemAtPrice(item, PurchasePriceOf(item), salePrice, generousCriteria))
						result.Add(item);
				}
			}
			return result;
		}

		public IList<Suitcase> suitcases { get { return _suitcases.AsReadOnly(); } }

		public int numberOfSuitcases { get { return _suitcases.Count; } }

		public int numberOfNonEmptySuitcases { get { return _suitcases.Count(suitcase => !suitcase.isEmpty); } }

		public bool BuyAndAddSuitcase(Suitcase suitcase)
		{
			var city = currentCity;
			if (city == null || !SpendMoney(markets.PriceOfSuitcaseInMarket(city)))
				return false;

			_suitcases.Add(suitcase);
			DynamicEvent.Raise("PlayerInventoryModified");
			return true;
		}

		/// <summary>
		/// A market item is a full stack of the item. Dropped into a suitcase the player does not own
		/// yet, the suitcase is bought with it.
		/// </summary>
		public bool BuyItemFromMarket(IItem item, MoneyValue price, Suitcase suitcase, SuitcasePosition position)
		{
			if (!marketIsAvailableInCurrentCity || !suitcase.CanFitItem(item, position))
				return false;

			bool newSuitcase = !_suitcases.Contains(suitcase);
			var suitcasePrice = newSuitcase ? markets.PriceOfSuitcaseInMarket(currentCity) : MoneyValue.zero;
			if (price + suitcasePrice > money)
				return false;

			if (newSuitcase && !BuyAndAddSuitcase(suitcase))
				return false;

			SpendMoney(price);
			suitcase.AddItem(item, item.stats.baseQuantity, position);
			_itemsBoughtInCity.Add(item.name);
			_purchasePrices[item.name] = price;

			DynamicEvent.Raise("PlayerInventoryModified");
			return true;
		}

		public void DropInventoryItem(InventoryItem inventoryItem, int quantity)
		{
			foreach (var suitcase in _suitcases)
			{
				if (suitcase.contents.Contains(inventoryItem))
				{
					if (quantity >= inventoryItem.quantity)
						suitcase.RemoveInventoryItem(inventoryItem);
					else
						inventoryItem.DecreaseQuantity(quantity);

					DynamicEvent.Raise("PlayerInventoryModified");
					return;
				}
			}
		}

		/// <summary>
		/// A sale that makes a real profit on the purchase price is counted for the story.
		/// </summary>
		public void NoteProfitIfProfitableSelling(IItem item, MoneyValue salePrice)
		{
			if (markets.IsConsideredProfitableBuyingAndSellingItemAtPrice(item, PurchasePriceOf(item), salePrice, GenerousCriteria.Strict))
			{
				var story = game != null ? game.story : null;
				if (story != null)
					story.state.SetVariable(kInkProfitableSales, ValueOfInkCounter(kInkProfitableSales) + 1);
			}
		}

		/// <summary>
		/// Empty suitcases are left behind, though the player always keeps one.
		/// </summary>
		public void RemoveEmptySuitcases()
		{
			for (int i = _suitcases.Count - 1; i >= 0 && _suitcases.Count > 1; i--)
			{
				if (_suitcases[i].isEmpty)
					_suitcases.RemoveAt(i);
			}
		}

		public int CarriedQuantityOfItem(IItem item)
		{
			return _suitcases.Sum(suitcase => suitcase.contents.Where(inventoryItem => inventoryItem.item == item).Sum(inventoryItem => inventoryItem.quantity));
		}

		public ICollection<IItem> HeldItemsInItemSet(IItemSet itemSet)
		{
			return itemSet.items.Where(item => CarriedQuantityOfItem(item) > 0).ToList();
		}

		public bool HaveBoughtItemInCurrentCity(IItem item)
		{
			return _itemsBoughtInCity.Contains(item.name);
		}

		/// <summary>
		/// What was last paid for a stack of the item; zero for what the player never bought.
		/// </summary>
		MoneyValue PurchasePriceOf(IItem item)
		{
			MoneyValue price;
			return _purchasePrices.TryGetValue(item.name, out price) ? price : MoneyValue.zero;
		}

		#endregion

		#region Bribes

		/// <summary>
		/// Each choice brings the departure one more day forward (up to three), for a share of the
		/// ticket price; items that help with bribes make it cheaper, and the journey's bribe-free
		/// flag makes it free.
		/// </summary>
		public IList<BribeChoice> BribeChoicesForJourney(IJourneyInfo journey)
		{
			int daysUntilSailing = DaysUntilNextSailingOf(journey);
			var ticketPrice = journeyData.CostOfTicketForJourney(journey);
			var itemSet = items.BestItemSetForPurposeOnJourney(ItemPurpose.Bribe, journey);
			float discount = 1f - items.AvailablePowerOfItemSet(itemSet);
			bool free = journey.bribeFreeVariable != null && ValueOfInkFlag(journey.bribeFreeVariable);

			var choices = new List<BribeChoice>();
			for (int days = 1; days <= Mathf.Clamp(daysUntilSailing, 1, kMaximumBribeDays); days++)
			{
				var price = free ? MoneyValue.zero : SupportingMaths.RoundToMeaningfulPrice(ticketPrice * (kBribeFractionOfTicketPerDay * days * discount));
				choices.Add(new BribeChoice {
					price = price,
					departureDayString = TextGen.Calendar.DescribeTimeToDeparture(Mathf.Max(0, daysUntilSailing - days), (int)journey.info.departureTime.hours, journey.info.isFlexiblyTimed, false),
					labelText = "They'll leave sooner, for a consideration."
				});
			}
			return choices;
		}

		/// <summary>
		/// Pays for the chosen choice; a departure brought forward to today leaves at once.
		/// </summary>
		public void BribeJourneyNumberOfDays(IJourneyInfo journey, int days)
		{
			var choices = BribeChoicesForJourney(journey);
			if (days < 1 || days > choices.Count || !SpendMoney(choices[days - 1].price))
				return;

			int daysUntilSailing = Mathf.Max(0, DaysUntilNextSailingOf(journey) - days);
			_bribedJourneyName = journey.name;
			_bribedDepartureTime = daysUntilSailing == 0 ? clock.currentTime : Time.ForDays((long)(dayNumber + daysUntilSailing)) + journey.info.departureTime;
			DynamicEvent.Raise("PlayerJourneyAvailabilityChanged");
		}

		bool IsBribed(IJourneyInfo journey)
		{
			return journey.name == _bribedJourneyName && _bribedDepartureTime >= clock.currentTime - Time.ForMinutes(1L);
		}

		#endregion

		#region Timetable

		/// <summary>
		/// A journey runs on departuresPerWeek days of each week, spread over the week from a day
		/// that depends on its name; a flexibly timed one may be boarded any time before its
		/// departure time.
		/// </summary>
		bool DepartsOnDay(IJourneyInfo journey, int day)
		{
			int departuresPerWeek = journey.info.departuresPerWeek;
			int daysPerWeek = GameData.Constants.daysPerWeek;
			if (departuresPerWeek >= daysPerWeek)
				return true;

			int dayOfCycle = (day + random.TweakIndexForArrayWithSeedString(daysPerWeek, journey.name)) % daysPerWeek;
			return (dayOfCycle * departuresPerWeek) / daysPerWeek != ((dayOfCycle + 1) * departuresPerWeek) / daysPerWeek;
		}

		int DaysUntilSailingAfter(Time time, IJourneyInfo journey)
		{
			int day = (int)time.days;
			bool departureStillToCome = time.hoursPart <= journey.info.departureTime;
			for (int days = departureStillToCome ? 0 : 1; days <= GameData.Constants.daysPerWeek; days++)
			{
				if (DepartsOnDay(journey, day + days))
					return days;
			}
			return int.MaxValue;
		}

		Time NextDepartureTimeOf(IJourneyInfo journey)
		{
			if (IsBribed(journey))
				return Time.Max(_bribedDepartureTime, clock.currentTime);

			int days = DaysUntilNextSailingOf(journey);
			if (days == 0 && journey.info.isFlexiblyTimed)
				return clock.currentTime;
			return Time.ForDays((long)(dayNumber + days)) + journey.info.departureTime;
		}

		/// <summary>
		/// A journey runs in this playthrough, its unlocking flag (if any) is set and its locking
		/// flag (if any) is not.
		/// </summary>
		bool IsJourneyAvailable(IJourneyInfo journey)
		{
			return journey.existsInPlaythrough
				&& (journey.unlockVariable == null || ValueOfInkFlag(journey.unlockVariable))
				&& (journey.lockVariable == null || !ValueOfInkFlag(journey.lockVariable));
		}

		#endregion

		#region ICustomSave

		public void OnSaveOrLoad(ref JToken saveData, Utils.Save.Operation operation)
		{
			IMutableClock clockRef = clock;
			Utils.Save.DoSaveOrLoadFor(ref clockRef, saveData, "clock", operation);

			var moneyValue = money;
			Utils.Save.DoSaveOrLoadFor(ref moneyValue, saveData, "money", operation);

			Utils.Save.DoSaveOrLoadFor(ref _state, saveData, "state", operation);
			Utils.Save.DoSaveOrLoadFor(ref _currentCityName, saveData, "currentCity", operation);
			Utils.Save.DoSaveOrLoadFor(ref _activeJourney, saveData, "activeJourney", operation);
			Utils.Save.DoSaveOrLoadFor(ref _routeHistory, saveData, "routeHistory", operation);
			Utils.Save.DoSaveOrLoadFor(ref _suitcases, saveData, "suitcases", operation);
			Utils.Save.DoSaveOrLoadFor(ref _healthInInk, saveData, "healthInInk", operation);
			Utils.Save.DoSaveOrLoadFor(ref _haveDied, saveData, "haveDied", operation);
			Utils.Save.DoSaveOrLoadFor(ref _amountSpentOnTrip, saveData, "amountSpentOnTrip", operation);
			Utils.Save.DoSaveOrLoadFor(ref _exploredCityNames, saveData, "exploredCityNames", operation);
			var clueTokens = _clues.Select(clue => clue.tokenOfData).ToList();
			Utils.Save.DoSaveOrLoadFor(ref clueTokens, saveData, "clues", operation);
			Utils.Save.DoSaveOrLoadFor(ref _storyContentSeenForExplore, saveData, "storyContentSeenForExplore", operation);
			Utils.Save.DoSaveOrLoadFor(ref _firstMarketVisit, saveData, "firstMarketVisit", operation);
			Utils.Save.DoSaveOrLoadFor(ref _tutorialisedTimeSkip, saveData, "tutorialisedTimeSkip", operation);
			Utils.Save.DoSaveOrLoadFor(ref _lastTravelDay, saveData, "lastTravelDay", operation);
			Utils.Save.DoSaveOrLoadFor(ref _itemsBoughtInCity, saveData, "itemsBoughtInCity", operation);
			Utils.Save.DoSaveOrLoadFor(ref _purchasePrices, saveData, "purchasePrices", operation);
			Utils.Save.DoSaveOrLoadFor(ref _extraLuggage, saveData, "extraLuggage", operation);
			Utils.Save.DoSaveOrLoadFor(ref _bribedJourneyName, saveData, "bribedJourneyName", operation);
			Utils.Save.DoSaveOrLoadFor(ref _bribedDepartureTime, saveData, "bribedDepartureTime", operation);

			if (operation == Utils.Save.Operation.Load)
			{
				SetMoney(moneyValue);
				_clues = clueTokens.Select(token => new Clue(token)).ToList();
				DynamicEvent.Raise("PlayerHealthChangedTo", new Dictionary<string, object> { { "health", health } });
				DynamicEvent.Raise("PlayerRouteHistoryChanged");
				DynamicEvent.Raise("PlayerChangedState", new Dictionary<string, object> { { "state", _state } });
			}
		}

		#endregion

		#region Services

		static IGame game { get { return GameData.Static.game; } }
		static IMutableClock clock { get { return GameData.Static.clock; } }
		static IMutableMoney moneyService { get { return GameData.Static.money; } }
		static IMarkets markets { get { return GameData.Static.markets; } }
		static IJourneyData journeyData { get { return GameData.Static.journeyData; } }
		static IItems items { get { return GameData.Static.items; } }
		static IGameRandom random { get { return GameData.Static.random; } }
		static IMapData mapData { get { return GameResources.Static.mapData; } }

		#endregion
	}
}

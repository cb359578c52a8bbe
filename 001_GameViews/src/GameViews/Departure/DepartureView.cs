/*
 * Builds the departure panel for one journey. The journey setter fills the fixed header and only
 * flags the view dirty, and OnViewUpdate later rebuilds the list of extra rows (notices,
 * countdown, luggage, health, buttons) from availability, ticket cost, luggage and health reports.
 * Rows are prefab instances parented under the extra-contents object and tracked so that each
 * rebuild can destroy them first. Sub-views keep a back reference to this view and forward clicks
 * to its handlers, and closing is requested through a DynamicEvent rather than done here. Global
 * game data, player and assets are read through static accessors.
 */
using System.Collections.Generic;
using GameData.Journeys;
using GameResources;
using GameResources.MapData;
using GameViews.Departure.SubViews;
using UnityEngine;
using UnityEngine.UI;
using Game.Player;
using GameData;

namespace GameViews.Departure
{
	public class DepartureView : ShowHideViewUsingAnimatorBase, IDepartureView
	{
		public DepartureCountdown departureCountdownPrefab;
		public GoButton goButtonPrefab;
		public HealthInfo healthInfoPrefab;
		public LuggageInfo luggageInfoPrefab;
		public DoubleChevron doubleChevronPrefab;
		public TextBlock textBlockPrefab;
		public ExtraButton extraButtonPrefab;

		#region Departure

		/// <summary>
		/// Cached by UpdateJourneyAvailability; showCountdown and the rebuild read it, and
		/// availability events compare it before and after.
		/// </summary>
		bool _availableForDepartureNow;

		private IJourneyInfo _journey;
		public IJourneyInfo journey
		{
			get
			{
				return _journey;
			}
			// Null blanks every header field. In both cases the extra rows are not rebuilt here,
			// only flagged, so they change on the next OnViewUpdate.
			set
			{
				_journey = value;

				if (value != null)
				{
					_transportImage.sprite = assetData.IconForTransport(value.info.transportType);
					_journeyNameText.text = value.displayName.ToUpper();
					_destinationNameText.text = "to " + value.destinationCity.displayName.ToUpper();
					_departureTimeText.text = departureTimeString;

					var cost = costOfJourney;
					// A journey whose cost is not above zero shows no price at all rather than £0.
					_costText.text = cost > MoneyValue.zero ? "£" + cost.pounds.ToString() : string.Empty;
				}
				else
				{
					_transportImage.sprite = null;
					_journeyNameText.text = string.Empty;
					_destinationNameText.text = string.Empty;
					_departureTimeText.text = string.Empty;
					_costText.text = string.Empty;
				}

				TriggerRefreshDynamicElements();
			}
		}

		/// <summary>
		/// Turns the 24-hour departure time into 12-hour text and needs a journey to be set. For
		/// example, 14:05 gives 14 % 12 = 2 and "2:05 PM", and 00:30 gives hour 0, shown as "12:30
		/// AM". 12:00 is PM with hour 0, so it shows "12:00 PM". A flexibly timed journey gets
		/// "Before " in front.
		/// </summary>
		private string departureTimeString
		{
			get
			{
				var departureTime = journey.info.departureTime;
				var minutes = departureTime.minutesPart.minutes;
				var hours = departureTime.hoursPart.hours;

				var timeOfDay = hours >= 12 ? "PM" : "AM";

				hours = hours % 12;
				var beforePrefix = journey.info.isFlexiblyTimed ? "Before " : string.Empty;
				var hourStr = hours > 0 ? hours.ToString() : "12";
				var minuteStr = string.Format("{0:00}", minutes);

				return beforePrefix + hourStr + ":" + minuteStr + " " + timeOfDay;
			}
		}

		/// <summary>
		/// Header widgets are assigned in the inspector, and the journey setter writes to them
		/// directly.
		/// </summary>
		[SerializeField] private Text _journeyNameText;
		[SerializeField] private Text _costText;
		[SerializeField] private Image _transportImage;
		[SerializeField] private Text _destinationNameText;
		[SerializeField] private Text _departureTimeText;

		/// <summary>
		/// _closeButtonObj is hidden whenever the double chevron is shown, and _extraContentsObj is
		/// the parent of every dynamic row.
		/// </summary>
		[SerializeField] private GameObject _closeButtonObj;
		[SerializeField] private GameObject _extraContentsObj;

		#endregion

		#region Departure Countdown

		/// <summary>
		/// True only while the journey can be left now and fewer than
		/// minutesUntilDepartureToShowCountdown minutes remain before its next departure. It reads
		/// the cached availability, so UpdateJourneyAvailability must already have run for the
		/// current journey.
		/// </summary>
		bool showCountdown
		{
			get
			{
				if (!availableForDepartureNow)
					return false;

				var timeUntilDeparture = GameData.Static.player.TimeUntilNextDepartureOf(journey, normalizeIfInPast: true);
				return timeUntilDeparture.minutesFloat < minutesUntilDepartureToShowCountdown;
			}
		}

		#endregion

		#region Callbacks

		/// <summary>
		/// Money for the ticket is spent before the journey begins, and only then is the close
		/// requested. GoButton and PressEnterKey both call this.
		/// </summary>
		internal void OnGoButtonClicked()
		{
			Utils.Log("DepartureView GO! Button clicked. Initiate journey: " + journey.name + " to " + journey.destinationCity.name);

			// Control flow between views should happen here. Not in the dynamic elements.
			player.SpendMoney(costOfJourney);
			player.BeginJourney(journey);
			RequestClose();

			// The click sound is skipped when no game instance exists, so the rest of the handler
			// still runs.
			if(GameData.Static.game != null)
				GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX();
		}

		public void OnCloseButtonClicked()
		{
			Utils.Log("DepartureView close button clicked.");

			if(GameData.Static.game != null)
				GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX();
			
			RequestClose();
		}

		/// <summary>
		/// Ticket price for the current journey, shown in the header and charged in
		/// OnGoButtonClicked.
		/// </summary>
		private MoneyValue costOfJourney
		{
			get
			{
				return gameData.journeyData.CostOfTicketForJourney(journey: journey);
			}
		}

		#endregion

		#region Request Management

		/// <summary>
		/// Only raises the close event; nothing in this method hides the view.
		/// </summary>
		void RequestClose()
		{
			Utils.Log("DepartureView requesting close.");
			DynamicEvent.Raise("DepartureViewControllerRequestedClose");
		}

		#endregion

		#region Luggage Info

		/// <summary>
		/// Snapshot of luggage limits for the current journey, built fresh by luggageReport on
		/// every rebuild.
		/// </summary>
		internal struct DepartureLuggageReport
		{
			public int suitcaseCount;
			public int maximumSuitcases;
			public bool tooMuchLuggage;
			public bool canBuyExtraSlots;
			public bool canAffordExtraSlots;
			public MoneyValue extraSlotsCost;
		}

		/// <summary>
		/// Worked example: 2 base slots, no extra bought and 3 non-empty suitcases give a maximum
		/// of 2 and tooMuchLuggage. With extraCapacity 1 and maxIncreases 2 the cap on extra
		/// luggage is 2, and 0 &lt; 2, so canBuyExtraSlots is true.
		/// </summary>
		internal DepartureLuggageReport luggageReport
		{
			get
			{
				var	result = new DepartureLuggageReport();

				var extraLuggageThisJourney = player.ExtraLuggageForJourney(journey: journey);
				var actualMaxExtraLuggage = journey.info.luggage.extraLuggage.extraCapacity * journey.info.luggage.maxIncreases;

				result.suitcaseCount = player.numberOfNonEmptySuitcases;
				result.maximumSuitcases = journey.info.luggage.luggageSlots + extraLuggageThisJourney;
				result.tooMuchLuggage = result.suitcaseCount > result.maximumSuitcases;
				result.extraSlotsCost = gameData.journeyData.CostOfExtraBaggageForJourney(journey: journey);
				result.canBuyExtraSlots = extraLuggageThisJourney < actualMaxExtraLuggage && result.suitcaseCount > result.maximumSuitcases;
				// A cost equal to the player's money still counts as affordable.
				result.canAffordExtraSlots = !(result.extraSlotsCost > player.money);

				return result;
			}
		}

		/// <summary>
		/// Charges the extra-baggage price, records the extra capacity on the player for this
		/// journey, and flags a rebuild so the counter and buttons show the new limit. Nothing here
		/// checks the price; the rebuild greys out the buy button when the player cannot pay.
		/// </summary>
		void BuyExtraLuggageSlot()
		{
			var extraCapacityCost = gameData.journeyData.CostOfExtraBaggageForJourney(journey: journey);

			player.SpendMoney(amount: extraCapacityCost);
			player.AddExtraLuggageToJourney(journey: journey);

			TriggerRefreshDynamicElements();
		}

		#endregion

		/// <summary>
		/// Raises the close request first, then the open-luggage request. The OPEN LUGGAGE row and
		/// PressEnterKey both use it.
		/// </summary>
		void OnClickedOpenLuggage()
		{
			DynamicEvent.Raise("DepartureViewControllerRequestedClose");
			DynamicEvent.Raise("DepartureViewControllerRequestedOpenLuggage");
		}

		/// <summary>
		/// cost and itemBenefit are in player health units after conversion from ink health.
		/// dontTravel is set when the projected health after the trip is zero or below.
		/// </summary>
		internal struct DepartureHealthReport
		{
			public int cost;
			public int itemBenefit;
			public bool dontTravel;
		}

		/// <summary>
		/// Spreads the journey's per-day health change and the best item set's per-day boost over
		/// the journey's days. It adds both totals to the current ink health, then converts each
		/// figure with HealthFromInkHealth.
		/// </summary>
		internal DepartureHealthReport healthReport
		{
			get
			{
				var journeyData = gameData.journeyData;

				var healthChangePerDay = journeyData.HealthEffectPerDayOfJourney(journey);
				var itemBenefitPerDay = (int)journeyData.HealthBoostPerDayOfBestItemSet(journey);

				var numberOfDays = journey.info.numberOfDays;

				var cost = journeyData.HealthChangeOverDays(healthChangePerDay, numberOfDays);
				var benefit = journeyData.HealthChangeOverDays(itemBenefitPerDay, numberOfDays);

				var currentHealth = player.healthInInk;
				var futureHealthInInk = currentHealth + cost + benefit;

				return new DepartureHealthReport()
				{
					cost = player.HealthFromInkHealth(cost),
					itemBenefit = player.HealthFromInkHealth(benefit),
					dontTravel = player.HealthFromInkHealth(futureHealthInInk) <= 0
				};
			}
		}

		/// <summary>
		/// With kDisableAllStories set, every ticket counts as affordable. Otherwise a cost equal
		/// to the player's money still passes.
		/// </summary>
		bool canAffordTicket
		{
			get
			{
				if (Game.Constants.kDisableAllStories)
					return true;

				var cost = gameData.journeyData.CostOfTicketForJourney(journey: journey);

				if (cost > player.money)
					return false;

				return true;
			}
		}

		/// <summary>
		/// The wording switches between "I" and "we" depending on player.withoutFogg.
		/// </summary>
		string cannotAffordText
		{
			get
			{
				var costOfJourney = gameData.journeyData.CostOfTicketForJourney(journey);
				var costStr = TextGen.Money.PriceInPounds(costOfJourney);

				return string.Format("The ticket price is <n>{0}</n>: more than {1} can pay{2}.", costStr, player.withoutFogg ? "I" : "we", player.withoutFogg ? " without my master" : string.Empty);
			}
		}

		/// <summary>
		/// Names the route and the next sailing, lower-cased, for a journey that can no longer be
		/// left now.
		/// </summary>
		string noLongerAvailableText
		{
			get
			{
				var departureTimeStr = player.DescriptionOfDaysUntilNextSailingOf(journey).ToLower();
				return string.Format("The {0} has gone! The next departure is <n>{1}</n>.", journey.routeName, departureTimeStr);
			}
		}

		#region Dynamic Elements

		/// <summary>
		/// Each row is deactivated before Destroy because Destroy only takes effect at the end of
		/// the frame, and the old rows would otherwise sit in the layout beside the new ones for
		/// that frame. departureCountdown is cleared so that OnViewUpdate's countdown check sees no
		/// row.
		/// </summary>
		void ClearDynamicObjects()
		{
            foreach (var element in _extraContents)
            {
                element.SetActive(false);
                Destroy(element);
            }

			departureCountdown = null;

			_extraContents.Clear();
		}

		/// <summary>
		/// Holds every instantiated row in creation order; this list is the only way
		/// ClearDynamicObjects finds them again.
		/// </summary>
		IList<GameObject> _extraContents = new List<GameObject>();

		/// <summary>
		/// Each Add method instantiates a prefab, parents it under _extraContentsObj without
		/// keeping its world position, appends it as the last child and tracks it. The order of the
		/// calls is therefore the order in which the rows appear.
		/// </summary>
		TextBlock AddTextBlock(string text)
		{
			var textBlock = Instantiate(textBlockPrefab);
			textBlock.transform.SetParent(_extraContentsObj.transform, false);
			_extraContents.Add(textBlock.gameObject);

			textBlock.text = text;

			return textBlock;
		}

		LuggageInfo AddLuggageInfo(IJourneyInfo journey, int suitcaseCount, int maximumSuitcases)
		{
			var luggageInfo = Instantiate(luggageInfoPrefab);
			luggageInfo.transform.SetParent(_extraContentsObj.transform, false);
			_extraContents.Add(luggageInfo.gameObject);

			luggageInfo.text = TextGen.Luggage.LuggageBodyTextFor(journey: journey, suitcaseCount: suitcaseCount, maximumSuitcases: maximumSuitcases);
			luggageInfo.suitcaseCount = suitcaseCount;
			luggageInfo.maximumSuitcases = maximumSuitcases;

			return luggageInfo;
		}

		/// <summary>
		/// The GameObject is named after the button text, which is how PressEnterKey detects the
		/// OPEN LUGGAGE button.
		/// </summary>
		ExtraButton AddExtraButton(string buttonText, System.Action onClickedAction)
		{
			var extraButton = Instantiate(extraButtonPrefab);
			extraButton.name = buttonText;
			extraButton.transform.SetParent(_extraContentsObj.transform, false);
			_extraContents.Add(extraButton.gameObject);

			extraButton.text = buttonText;
			extraButton.onClickedAction = onClickedAction;

			return extraButton;
		}

		HealthInfo AddHealthInfo(string healthBodyText, int healthCost, int itemBenefit)
		{
			var healthInfo = Instantiate(healthInfoPrefab);
			healthInfo.transform.SetParent(_extraContentsObj.transform, false);
			_extraContents.Add(healthInfo.gameObject);

			healthInfo.bodyText = healthBodyText;
			healthInfo.healthCost = healthCost;
			healthInfo.itemBenefit = itemBenefit;

			return healthInfo;
		}

		/// <summary>
		/// The new row is also stored in departureCountdown; whether that field is null tells
		/// OnViewUpdate if a countdown is on screen.
		/// </summary>
		DepartureCountdown AddDepartureCountdown()
		{
			departureCountdown = Instantiate(departureCountdownPrefab);
			departureCountdown.name = "Departure Countdown";
			departureCountdown.transform.SetParent(_extraContentsObj.transform, worldPositionStays: false);
			_extraContents.Add(departureCountdown.gameObject);

			// The back reference lets the countdown read the journey and the view's shown state.
			departureCountdown.departureView = this;

			return departureCountdown;
		}

		GoButton AddGoButton()
		{
			var goButton = Instantiate(goButtonPrefab);
			goButton.gameObject.name = "Go Button";
			goButton.transform.SetParent(_extraContentsObj.transform, worldPositionStays: false);
			_extraContents.Add(goButton.gameObject);

			// The back reference routes the button's click to OnGoButtonClicked.
			goButton.departureView = this;

			return goButton;
		}

		DoubleChevron AddDoubleChevron()
		{
			var doubleChevron = Instantiate(doubleChevronPrefab);
			doubleChevron.transform.SetParent(_extraContentsObj.transform, false);
			_extraContents.Add(doubleChevron.gameObject);

			doubleChevron.departureView = this;

			return doubleChevron;
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Static shortcuts to global state, looked up on every access rather than cached.
		/// </summary>
		static GameData.IGameData gameData
		{
			get
			{
				return GameData.Static.gameData;
			}
		}

		static Game.Player.IPlayer player
		{
			get
			{
				return GameData.Static.player;
			}
		}

		static GameResources.IAssetData assetData
		{
			get
			{
				return GameResources.Static.assetData;
			}
		}

		#endregion

		#region Exposable Methods

		/// <summary>
		/// The animator is found by child names, so the hierarchy needs DepartureViewCanvas with a
		/// DepartureView child that holds an Animator. The handlers are kept in fields so OnDestroy
		/// can remove these exact listeners.
		/// </summary>
		void Awake()
		{
			var canvas = gameObject.FindChildWithName("DepartureViewCanvas");
			var view = canvas.FindChildWithName("DepartureView");
			showHideAnimator = view.GetComponent<Animator>();

			_playerJourneyAvailabilityChangedHandler = DynamicEvent.AddListener("PlayerJourneyAvailabilityChanged", (src, args) => OnPlayerJourneyAvailabilityChanged());
			_userInteractedWithGlobeCameraHandler = DynamicEvent.AddListener("UserInteractedWithGlobeCamera", (src, args) => OnUserInteractedWithGlobe());
		}

		/// <summary>
		/// Keyboard confirm. Opening luggage takes priority when that button exists; otherwise it
		/// departs only if a go button is present, and beyond the click sound it does nothing when
		/// neither exists.
		/// </summary>
		public void PressEnterKey()
		{
			if(GameData.Static.game != null)
				GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX();

			var openLuggageElement = gameObject.FindChildWithName("OPEN LUGGAGE"); // This is a nasty hack to check existance by name.
			if(openLuggageElement != null)
			{
				OnClickedOpenLuggage();
				return;
			}

			if(gameObject.GetComponentInChildren<GoButton>() != null)
				OnGoButtonClicked();
		}

		/// <summary>
		/// Unlike the close button, this hides the view directly instead of raising the close
		/// request.
		/// </summary>
		public void PressBackKey()
		{
			if(GameData.Static.game != null)
				GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX();

			Hide();
		}

		void OnDestroy()
		{
			DynamicEvent.RemoveListener("PlayerJourneyAvailabilityChanged", _playerJourneyAvailabilityChangedHandler);
			DynamicEvent.RemoveListener("UserInteractedWithGlobeCamera", _userInteractedWithGlobeCameraHandler);
		}

		/// <summary>
		/// Rebuilds only when availability actually flips, so repeated events that leave this
		/// journey unchanged do not rebuild the rows.
		/// </summary>
		void OnPlayerJourneyAvailabilityChanged()
		{
			var previouslyAvailable = availableForDepartureNow;

			UpdateJourneyAvailability();

			// If the journey has become/is no longer available, update the dynamic content
			if (previouslyAvailable != availableForDepartureNow)
				TriggerRefreshDynamicElements();
		}

		System.EventHandler<DynamicEvent.Args> _playerJourneyAvailabilityChangedHandler;
		System.EventHandler<DynamicEvent.Args> _userInteractedWithGlobeCameraHandler;

		/// <summary>
		/// While the view is shown, any globe camera interaction closes it; while hidden the event
		/// is ignored.
		/// </summary>
		void OnUserInteractedWithGlobe()
		{
			if (isShown)
			{
				Utils.Log("User interaction with globe camera made departure view close.");
				RequestClose();
			}
		}

		void Start()
		{
			isShown = false;
		}

		#endregion

		/// <summary>
		/// Runs at most one rebuild per update, when dirty. The second check follows the countdown
		/// as time passes: while shown, if showCountdown disagrees with whether a countdown row
		/// exists, the next update rebuilds. For example, at 61 minutes there is no row; below 60
		/// showCountdown turns true, the flag is set, and the following update adds the countdown.
		/// </summary>
		protected override void OnViewUpdate()
		{
			if (_isDirty)
			{
				_isDirty = false;
				UpdateDynamicObjects();
			}

			// Update the dynamic state if the departure countdown should be shown/hidden, but the UI has wrong currently.
			if (isShown && showCountdown != (departureCountdown != null))
				_isDirty = true;
		}

		/// <summary>
		/// Set by TriggerRefreshDynamicElements and by OnViewUpdate, and cleared just before
		/// UpdateDynamicObjects runs.
		/// </summary>
		bool _isDirty = false;

		void TriggerRefreshDynamicElements()
		{
			_isDirty = true;
		}

		bool availableForDepartureNow
		{
			get
			{
				return _availableForDepartureNow;
			}
		}

		/// <summary>
		/// Availability means the current journey is contained in the player's list of journeys
		/// available to leave now.
		/// </summary>
		void UpdateJourneyAvailability()
		{
			_availableForDepartureNow = player.journeysAvailableToLeaveNow.Contains(journey);
		}

		DepartureCountdown departureCountdown;
		/// <summary>
		/// Threshold in minutes below which the countdown row is shown.
		/// </summary>
		int minutesUntilDepartureToShowCountdown = 60;

		/// <summary>
		/// Does nothing while hidden. Otherwise it clears all rows, refreshes availability and
		/// takes each report once, then adds rows in display order: unavailable notice, countdown,
		/// cannot-afford notice, luggage block, health info, then either the go button or the
		/// double chevron.
		/// </summary>
		void UpdateDynamicObjects()
		{
			if (!isShown)
				return;

			ClearDynamicObjects();

			var journey = this.journey;

			// Logic queries ---------

			UpdateJourneyAvailability();

			var healthReport = this.healthReport;
			var luggageReport = this.luggageReport;
			var canAffordTicket = this.canAffordTicket;
			// The luggage block and health info only appear when player.withoutFogg is false.
			var shouldShowHealthInfo = !player.withoutFogg;

			// Where to...? logic ------

			if (!availableForDepartureNow)
				AddTextBlock(noLongerAvailableText);

			if (showCountdown)
				AddDepartureCountdown();

			if (availableForDepartureNow && !canAffordTicket)
				AddTextBlock(cannotAffordText);

			// Set only when excess luggage adds the OPEN LUGGAGE button. In that case neither the
			// go button nor the chevron is added, so the luggage buttons are the way forward.
			var foundReasonToPreventDeparture = false;

			// Are we healthy enough to go?
			if (!healthReport.dontTravel && canAffordTicket && availableForDepartureNow && shouldShowHealthInfo)
			{
				// The luggage block needs all four conditions: a survivable trip, an affordable
				// ticket, availability now and health info enabled.
				var suitcaseCount = luggageReport.suitcaseCount;
				var maximumSuitcases = luggageReport.maximumSuitcases;

				AddLuggageInfo(journey, suitcaseCount, maximumSuitcases);

				if (luggageReport.tooMuchLuggage)
				{
					// Clicking on open luggage button will close this view and open luggage
					AddExtraButton("OPEN LUGGAGE", () => OnClickedOpenLuggage());
					foundReasonToPreventDeparture = true;

					// Example: with 3 suitcases in 2 slots and extra capacity still available,
					// both OPEN LUGGAGE and the buy button appear. The buy button is disabled when
					// the price is above the player's money.
					if (luggageReport.canBuyExtraSlots)
					{
						var capacityText = TextGen.Luggage.LuggageExtraCapacityFor(journey);
						var priceText = TextGen.Money.PriceInPounds(luggageReport.extraSlotsCost);

						var text = capacityText.ToUpper() + " - " + priceText;

						var extraButton = AddExtraButton(text, () => BuyExtraLuggageSlot());
						if (!luggageReport.canAffordExtraSlots)
							extraButton.buttonEnabled = false;
					}
				}
			}

			// Health info is left out only when luggage is over the limit on a survivable trip, so
			// a trip flagged dontTravel shows it whenever health info is enabled.
			if (!luggageReport.tooMuchLuggage || healthReport.dontTravel)
			{
				// Only show the health info if we have hopes of leaving
				if (shouldShowHealthInfo)
				{
					var healthBodyText = TextGen.RigoursBodyTextFor(journey: journey, willDie: healthReport.dontTravel);
					// The cost is negated here and negated again by HealthInfo for display, so the
					// number shown equals healthReport.cost.
					AddHealthInfo(healthBodyText, -healthReport.cost, healthReport.itemBenefit);
				}
			}

			var showingChevron = false;
			// With health info disabled, luggage and health no longer hold back the go button;
			// only price and availability do. Example: an unavailable journey with no luggage
			// problem gets the chevron, because foundReasonToPreventDeparture is still false.
			if (canAffordTicket && ((!luggageReport.tooMuchLuggage && !healthReport.dontTravel) || !shouldShowHealthInfo) && availableForDepartureNow)
				AddGoButton();
			else if (!foundReasonToPreventDeparture)
			{
				AddDoubleChevron();
				showingChevron = true;
			}

			// After each rebuild the close button and the chevron are never both visible.
			_closeButtonObj.SetActive(!showingChevron);
		}
	}
}

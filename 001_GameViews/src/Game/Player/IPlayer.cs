/*
 * Declares what the rest of the game may ask of, or do to, the traveller, grouped as travel,
 * explore and clues, status, bank, market and luggage, and bribes. Most members are read-only
 * views built from the clock, the money service, the map and the story's variables. In Player, the
 * journey lists are filtered from the current city's outbound journeys, so they are empty while
 * travelling. Several changing members report refusal by returning false or by doing nothing.
 */
using System.Collections.Generic;
using GameData;
using GameData.Clues;
using GameData.Journeys;
using GameData.Multiplayer;
using GameResources.Items;
using GameResources.MapData;
using GameResources.MapData.RouteFinder;
using Game.Luggage;
using UnityEngine;

namespace Game.Player
{
	/// <summary>
	/// The traveller: where they are and are going, what they carry, their money, health and the
	/// story's counters and flags as they bear on them.
	/// </summary>
	public interface IPlayer
	{
		#region Travel
		PlayerState state { get; }
		ICityInfo currentCity { get; }
		/// <summary>
		/// The current city, or the destination while travelling.
		/// </summary>
		ICityInfo nextScheduledCity { get; }
		IActiveJourneyMutable activeJourney { get; }
		Vector2 coordinates { get; }
		string currentTransportType { get; }
		string mostRecentTransportType { get; }
		bool allTravelDisabled { get; }
		bool allowJourneyUI { get; }
		bool nightActive { get; }
		bool canAttendToFogg { get; }
		void TutorialiseTimeSkip();
		bool backInLondon { get; }
		IRouteHistory routeHistory { get; }
		/// <summary>
		/// Set by CreateRouteTo; Player leaves it null when the start or target city is missing,
		/// and clears it when a journey begins or the player is teleported.
		/// </summary>
		RouteFinder routeFinder { get; set; }
		RouteFinder hoverRouteFinder { get; set; }
		void CreateRouteTo(ICityInfo city);
		void CreateHoverRouteTo(ICityInfo city);
		bool HaveClueAboutCity(ICityInfo city);
		ICollection<IJourneyInfo> visibleJourneysWorldwide { get; }
		ICollection<IJourneyInfo> currentAvailableJourneys { get; }
		ICollection<ICityInfo> availableDestinationCities { get; }
		ICollection<IJourneyInfo> journeysAvailableToLeaveNow { get; }
		ICollection<IJourneyInfo> journeysAvailableToLeaveLater { get; }
		IJourneyInfo CurrentAvailableJourneyFor(ICityInfo destinationCity);
		/// <summary>
		/// Zero means it leaves today. In Player, a departure hour already passed starts the count
		/// at tomorrow (departure 14:00, now 15:00 gives at least 1), a bribe's day replaces the
		/// timetable, and int.MaxValue means no departure within a week.
		/// </summary>
		int DaysUntilNextSailingOf(IJourneyInfo journey);
		string DescriptionOfDaysUntilNextSailingOf(IJourneyInfo journey);
		/// <summary>
		/// With normalizeIfInPast, a departure already gone gives zero instead of a negative time.
		/// </summary>
		Utils.Time TimeUntilNextDepartureOf(IJourneyInfo journey, bool normalizeIfInPast);
		int ExtraLuggageForJourney(IJourneyInfo journey);
		void AddExtraLuggageToJourney(IJourneyInfo journey);
		void BeginJourney(IJourneyInfo journey);
		/// <summary>
		/// Returns false and changes nothing when the amount is more than the player has; otherwise
		/// the amount also counts towards amountSpentOnTrip.
		/// </summary>
		bool SpendMoney(MoneyValue amount);
		void TeleportPlayerTo(ICityInfo city);
		void SetMoney(MoneyValue money);
		bool TrySkipHour();
		/// <summary>
		/// True only in a city, alive, and with no clock-tap skip already running.
		/// </summary>
		bool canSkipHour { get; }
		void SetupInLondon();
		bool dateLineCrossedAndReported { get; }
		#endregion

		#region Explore and clues
		IList<string> exploredCityNames { get; set; }
		bool storyContentSeenForExplore { get; set; }
		IList<Clue> CluesForCity(ICityInfo city);
		void AddClue(Clue clue);
		bool canConverseToday { get; }
		bool canBeg { get; }
		bool canStayInHotel { get; }
		string currentCharacter { get; }
		#endregion

		#region Status
		/// <summary>
		/// From 0 to 100; the story counts health in finer ink units (healthInInk).
		/// </summary>
		int health { get; set; }
		int healthInInk { get; }
		/// <summary>
		/// Integer division by 100: 199 ink gives 1, 99 gives 0.
		/// </summary>
		int HealthFromInkHealth(int inkHealth);
		bool withoutFogg { get; }
		MoneyValue money { get; }
		void GainMoney(MoneyValue amount);
		MoneyValue amountSpentOnTrip { get; }
		bool haveDied { get; }
		bool completedRunthrough { get; }
		void SetClockPaused(bool paused);
		bool won { get; }
		string descriptionOfSituation { get; }
		string playerName { get; }
		int dayNumber { get; }
		/// <summary>
		/// After crossing the date line, day 81 reads as 80, which still counts as a win.
		/// </summary>
		int dayNumberAdjustedForDateLine { get; }
		GameData.Constants.Weekday dayOfWeek { get; }
		int numberOfCitiesVisited { get; }
		bool usedAHotel { get; }
		IList<IIncident> historyOfIncidents { get; }
		bool firstMarketVisit { get; }
		/// <summary>
		/// Zero when the story or the variable is missing or not a number.
		/// </summary>
		int ValueOfInkCounter(string variableName);
		bool ValueOfInkFlag(string variableName);
		#endregion

		#region Bank
		bool bankIsAvailable { get; }
		bool bankIsShut { get; }
		int bankDaysToWait { get; }
		/// <summary>
		/// An unset funds day (0) is never ready.
		/// </summary>
		bool bankFundsReady { get; }
		bool bankTransferInProgress { get; }
		bool cityBankDisabled { get; }
		#endregion

		#region Market and luggage
		IMarket marketForCurrentCity { get; }
		bool marketIsAvailableInCurrentCity { get; }
		bool marketIsShut { get; }
		bool currentCityHasMarket { get; }
		ICollection<IItem> ItemsWorthSellingIn(ICityInfo city, GenerousCriteria generousCriteria);
		IList<Suitcase> suitcases { get; }
		int numberOfSuitcases { get; }
		int numberOfNonEmptySuitcases { get; }
		bool BuyAndAddSuitcase(Suitcase suitcase);
		/// <summary>
		/// The price plus any new suitcase's price must fit the player's money before anything is
		/// bought.
		/// </summary>
		bool BuyItemFromMarket(IItem item, MoneyValue price, Suitcase suitcase, SuitcasePosition position);
		void DropInventoryItem(InventoryItem inventoryItem, int quantity);
		void NoteProfitIfProfitableSelling(IItem item, MoneyValue salePrice);
		/// <summary>
		/// At least one suitcase is always kept.
		/// </summary>
		void RemoveEmptySuitcases();
		int CarriedQuantityOfItem(IItem item);
		ICollection<IItem> HeldItemsInItemSet(IItemSet itemSet);
		bool HaveBoughtItemInCurrentCity(IItem item);
		#endregion

		#region Bribes
		/// <summary>
		/// One choice per day brought forward, from one up to three. Example: a ticket of 100
		/// pounds, two days and no discount gives 0.25 × 2 × 100 = 50 pounds before rounding.
		/// </summary>
		IList<BribeChoice> BribeChoicesForJourney(IJourneyInfo journey);
		/// <summary>
		/// days is 1-based into those choices; out of range or unaffordable does nothing.
		/// </summary>
		void BribeJourneyNumberOfDays(IJourneyInfo journey, int days);
		#endregion
	}
}

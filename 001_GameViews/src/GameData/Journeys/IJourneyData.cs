using GameResources.MapData;

namespace GameData.Journeys
{
    /// <summary>
    /// Fares, luggage fees and health effects of journeys, and the journeys made up during play.
    /// </summary>
    public interface IJourneyData
    {
        ICustomJourneyInfosMutable customJourneysMutable { get; }
        MoneyValue CostOfTicketForJourney(IJourneyInfo journey);
        MoneyValue CostOfExtraBaggageForJourney(IJourneyInfo journey);
        /// <summary>
        /// Health change per day of the journey, in ink units; negative for a loss.
        /// </summary>
        int HealthEffectPerDayOfJourney(IJourneyInfo journey);
        /// <summary>
        /// Health gained per day from the best set of goods the player carries for the journey.
        /// </summary>
        float HealthBoostPerDayOfBestItemSet(IJourneyInfo journey);
        int HealthChangeOverDays(int healthChangePerDay, int numberOfDays);
    }
}

using System.Collections.ObjectModel;
using GameData;

namespace GameResources.MapData
{
    /// <summary>
    /// The service that runs a journey: its transport, timetable, fare and luggage.
    /// </summary>
    public interface IJourneyExtraInfo
    {
        string name { get; }
        string routeNameForUseInClues { get; }
        string transportType { get; }
        /// <summary>
        /// Journeys of one service share a set name; null when the journey is on its own.
        /// </summary>
        string journeySet { get; }
        int departuresPerWeek { get; }
        MoneyValue cost { get; }
        int numberOfDays { get; }
        /// <summary>
        /// Time of day of the departure.
        /// </summary>
        Utils.Time departureTime { get; }
        /// <summary>
        /// Time of day of the arrival, on the last day.
        /// </summary>
        Utils.Time arrivalTime { get; }
        /// <summary>
        /// The departure time is the last moment to leave, not a fixed time.
        /// </summary>
        bool isFlexiblyTimed { get; }
        /// <summary>
        /// In miles.
        /// </summary>
        int distance { get; }
        IJourneyLuggageInfo luggage { get; }
        /// <summary>
        /// The journey's conditions, such as "cold"; the journey types name them.
        /// </summary>
        ReadOnlyCollection<string> tags { get; }
    }
}

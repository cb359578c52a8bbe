using System.Collections.Generic;
using System.Collections.ObjectModel;
using GameData;
using UnityEngine;

namespace GameResources.MapData
{
    /// <summary>
    /// A journey from one city to another, from the map data or made up during play.
    /// </summary>
    public interface IJourneyInfo
    {
        /// <summary>
        /// The unique key of the journey.
        /// </summary>
        string name { get; }
        string routeName { get; }
        string displayName { get; }
        ICityInfo startCity { get; }
        ICityInfo destinationCity { get; }
        ReadOnlyCollection<IViaCityInfo> viaCities { get; }
        ReadOnlyCollection<ICityInfo> citiesOnJourney { get; }
        string timetableVariable { get; }
        IJourneyExtraInfo info { get; }
        float surfaceDistance { get; }
        Vector2 GetCoordinatesAtDistance(float distance);
        /// <summary>
        /// float.MaxValue when the journey does not reach the city.
        /// </summary>
        float DistanceRequiredToHit(ICityInfo city);
        float HeadingDirectionAtDistance(float distance);
        ReadOnlyCollection<InterCityRoute> interCityRoutes { get; }
        IEnumerable<RouteSectionData> routeSectionDatas { get; }
        Utils.Time TimeOfContentOnDay(int dayNumber);
        ICityInfo CityToHitOnDay(int dayNumber);
        Utils.Time TimeToHitCityFromJourneyStart(ICityInfo city);
        bool unspecificallyNamed { get; }
        bool notClued { get; }
        int numCompletionsNeededToUnlock { get; }
        bool existsInPlaythrough { get; }
        string unlockVariable { get; }
        string lockVariable { get; }
        string listedInTimetableVariable { get; }
        string bribeFreeVariable { get; }
        string makeFreeVariable { get; }
        /// <summary>
        /// Story knot told during the journey.
        /// </summary>
        string storyKnot { get; }
        /// <summary>
        /// Story knot told on departure; null for none.
        /// </summary>
        string departKnot { get; }
        bool providesNewspaper { get; }
        int speed { get; }
        bool isFast { get; }
        bool isSlow { get; }
        bool hasLimitedLuggage { get; }
        bool isRoughGoing { get; }
        bool isCustom { get; }
        MoneyValue pricePerDay { get; }
        bool isCheap { get; }
        bool isExpensive { get; }
        string SubstituteWord(string substitutedWord);
        IList<Vector2> journeyPoints { get; }
        bool crossesDateLine { get; }
    }
}

/*
 * Queries cities for bank opening times, a read-only list of visible ones, and ordered journeys
 * east of a start city.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GameData.Clues;
using GameResources.MapData;
using static Utils;

public interface ICities
{
	Time BankOpeningTimeForCity(ICityInfo city);
    ReadOnlyCollection<ICityInfo> visibleCities { get; }
    List<IJourneyInfo> JourneysFromListOrderedAndEastOf(IList<IJourneyInfo> journeyList, ICityInfo startCity);
}

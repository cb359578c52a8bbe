using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GameResources.MapData;
using UnityEngine;

namespace GameData
{
    /// <summary>
    /// The cities shown on the globe are those of the map that are not fake; every bank keeps the
    /// same hours.
    /// </summary>
    public class Cities : MonoBehaviour, ICities
    {
        public Utils.Time BankOpeningTimeForCity(ICityInfo city)
        {
            return Constants.kBankOpeningTime;
        }

        public ReadOnlyCollection<ICityInfo> visibleCities
        {
            get { return GameResources.Static.mapData.cities.Values.Where(city => !city.isFakeCity).ToList().AsReadOnly(); }
        }

        /// <summary>
        /// Keeps the journeys to cities east of the start city, in the order of those cities (by
        /// days of travel, then distance).
        /// </summary>
        public List<IJourneyInfo> JourneysFromListOrderedAndEastOf(IList<IJourneyInfo> journeyList, ICityInfo startCity)
        {
            var destinations = journeyList.Select(journey => journey.destinationCity).Distinct().ToList();
            var citiesEast = MapUtils.OrderedCitiesFromListEastOfStartCity(destinations, startCity);
            return journeyList.Where(journey => citiesEast.Contains(journey.destinationCity)).OrderBy(journey => citiesEast.IndexOf(journey.destinationCity)).ToList();
        }
    }
}

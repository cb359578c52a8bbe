/*
 * Lists the cities that a route finder can reach from a start city, ordered by route duration in
 * days, and by straight distance from the start when durations tie.
 */
using System;
using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace GameResources.MapData
{
    public static class MapUtils
    {
        public static List<ICityInfo> OrderedCitiesFromListEastOfStartCity(ICollection<ICityInfo> cities, ICityInfo startCity)
        {
            var routeFinder = RouteFinder.RouteFinder.CreateGlobalRouteFinderFromCity(startCity);

            List<ICityInfo> eastCitiesInOrder = new List<ICityInfo>();
            foreach (var city in cities)
            {
                bool hasDisplayName = !string.IsNullOrEmpty(city.displayName);
                var route = routeFinder.RouteTo(city);
                // Keeps only reachable cities that have a display name and a route of at least one
                // day, which drops the start city itself.
                if (route != null && hasDisplayName && route.durationOfRouteInDays > 0)
                {
                    eastCitiesInOrder.Add(city);
                }
            }

            // The comparator calls RouteTo for both cities on every comparison, and equal day
            // counts fall back to DistanceFrom the start city.
            eastCitiesInOrder.Sort((city1, city2) => {
                int durationOfRouteToCity1 = routeFinder.RouteTo(city1).durationOfRouteInDays;
                int durationOfRouteToCity2 = routeFinder.RouteTo(city2).durationOfRouteInDays;
                if (durationOfRouteToCity1 == durationOfRouteToCity2)
                {
                    return startCity.DistanceFrom(city1).CompareTo(startCity.DistanceFrom(city2) );
                }
                return durationOfRouteToCity1.CompareTo(durationOfRouteToCity2);
            });
            return eastCitiesInOrder;
        }
    }
}

/*
 * Builds a read-only description of one scheduled journey from its JSON entry and answers
 * position, schedule and classification questions about it. The constructor resolves the start,
 * via and destination cities through the owning MapData. It asks the RouteGenerator for one
 * InterCityRoute per leg and sums their surface distances, and position, heading and distance
 * queries then walk that leg list cumulatively. Schedule queries scan the via cities by day and
 * hour. Speed, price and roughness flags come from JourneyExtraInfo and from GameData.Static, so
 * they are recomputed on every read and follow global game state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GameData;
using UnityEngine;
using Newtonsoft.Json.Linq;
using static Utils;

namespace GameResources.MapData
{
    internal class JourneyInfo : JourneyInfoBase, IJourneyInfo
    {
        /// <summary>
        /// Marks a via city with no "hour" entry; ViaCityInfo stores it as the default, and the
        /// schedule queries skip such entries.
        /// </summary>
        public const int kInvalidHourOfDay = -1;
        /// <summary>
        /// Thresholds on speed, which is distance per day: at 500 or more a journey is fast, and at
        /// 250 or less it may be slow.
        /// </summary>
        public const int kJourneySpeedFast = 500;
        public const int kJourneySpeedSlow = 250;

        /// <summary>
        /// A journey of fewer days than this is never slow, however low its speed.
        /// </summary>
        public const int kMinDaysToConsiderSlow = 2;

        /// <summary>
        /// Daily health loss at or above which a journey counts as rough going; isRoughGoing
        /// compares it against the negated daily health effect.
        /// </summary>
        public const int kHealthCostPerDayOfRoughJourney = 320;

        private MapData _owner;
        private string _name;
        private ICityInfo _startCity;
        private ICityInfo _destinationCity;
        private List<IViaCityInfo> _viaCities;
        private float _surfaceDistance;
        private List<InterCityRoute> _interCityRoutes;
        private string _timetableVariable;
        private IJourneyExtraInfo _info;
        private bool _unspecificRouteName;
        private int _numCompletionsNeededToUnlock;
        private string _unlockVariable;
        private string _lockVariable;
        private string _listedInTimetableVariable;
        private string _bribeFreeVariable;
        private string _makeFreeVariable;
        private string _storyKnot;
        private string _departKnot;
        private Dictionary<string, string> _substituteWords;
        private bool _providesNewspaper;

        /// <summary>
        /// Per-day price bounds for isCheap and isExpensive; a price strictly between 40 and 100
        /// pounds per day is neither.
        /// </summary>
        private readonly MoneyValue kCheapPricePerDay = MoneyValue.ForPounds(40);
        private readonly MoneyValue kExpensivePricePerDay = MoneyValue.ForPounds(100);

        public JourneyInfo(MapData owner, string name, JToken journeyData, RouteGenerator routeGenerator)
        {
            // This must be set first, because the cities property reads through the owner, and
            // both the lookups below and each ViaCityInfo depend on it.
            _owner = owner;

            _name = name;
            var from = journeyData["from"].ToObject<string>();
            // Because this indexes the dictionary, an unknown "from" or "to" name fails here
            // instead of leaving a null city.
            _startCity = cities[from];
            var to = journeyData["to"].ToObject<string>();
            _destinationCity = cities[to];
            var viaCitiesData = journeyData["via"];

            _viaCities = new List<IViaCityInfo>();
            // "via" is optional; without it the journey has a single leg.
            if (viaCitiesData != null)
            {
                foreach (var viaCityData in viaCitiesData)
                {
                    _viaCities.Add(new ViaCityInfo(this, viaCityData));
                }
            }

            /*
             * Prepare and store the intercity routes
             */
            _surfaceDistance = 0;
            _interCityRoutes = new List<InterCityRoute>();
            // The loop runs once more than there are via cities, making one leg per pass: start to
            // the first via city, via to via, then the last via city to the destination. With via
            // cities A and B this gives start→A, A→B and B→destination, and with none just
            // start→destination, so there is always at least one route.
            for (int i = 0; i <= viaCities.Count; ++i)
            {
                ICityInfo startCityForRoute;
                if (i > 0)
                    startCityForRoute = viaCities[i - 1].viaCity;
                else
                    startCityForRoute = startCity;

                ICityInfo endCityForRoute;
                if (i < viaCities.Count)
                    endCityForRoute = viaCities[i].viaCity;
                else
                    endCityForRoute = destinationCity;

                var route = routeGenerator.GenerateRouteBetweenCities(startCityForRoute, endCityForRoute);
                _interCityRoutes.Add(route);

                _surfaceDistance += route.surfaceDistance;

                // After leg i the running total is the distance from the start to via city i, and
                // it is stored on that city; the final leg ends at the destination, which has no
                // via entry to update.
                if (i < viaCities.Count)
                {
                    ViaCityInfo viaCityInfo = (ViaCityInfo)_viaCities[i];
                    viaCityInfo.surfaceDistance = _surfaceDistance;
                }
            }


            JToken timetableVariable = journeyData["timetable-variable"];
            _timetableVariable = timetableVariable == null ? null : timetableVariable.ToObject<string>();

            var infoData = journeyData["info"];
            _info = new JourneyExtraInfo(this, infoData);

            /*
             * Misc fields
             */
            _unspecificRouteName = journeyData.ChildAsObject<bool>("unspecific-route-name");
            _numCompletionsNeededToUnlock = journeyData.ChildAsObject<int>("completionsRequired");
            _unlockVariable = journeyData.ChildAsObject<string>("unlock-variable");
            _lockVariable = journeyData.ChildAsObject<string>("lock-variable");
            _listedInTimetableVariable = journeyData.ChildAsObject<string>("timetable-variable");
            _bribeFreeVariable = journeyData.ChildAsObject<string>("no-bribe-required-variable");
            _makeFreeVariable = journeyData.ChildAsObject<string>("free-ticket-variable");

            // "playData" must be a JSON object holding both "player-knot" and "depart-knot".
            var playData = (JObject)journeyData["playData"];
            _storyKnot = playData["player-knot"].ToObject<string>();
            _departKnot = playData["depart-knot"].ToObject<string>();

            JToken substituteData = journeyData["text-generation"];
            _substituteWords = substituteData == null ? null : substituteData.ToObject<Dictionary<string, string>>();

            JToken lacksNewspaperData = journeyData["lacksNewspaper"];
            // A newspaper is provided unless "lacksNewspaper" is present and true.
            _providesNewspaper = lacksNewspaperData == null ? true : !lacksNewspaperData.ToObject<bool>();
        }

        /*
         * IJourneyInfo implementation
         */
        public IMapData mapData { get { return _owner; } }
        public string name { get { return _name; } }
        public string routeName { get { return info.name; } } // Alias for sensible naming
        public string displayName { get { return info.name; } } // Alias for sensible naming
        public override ICityInfo startCity { get { return _startCity; } }
        public override ICityInfo destinationCity { get { return _destinationCity; } }
        public ReadOnlyCollection<IViaCityInfo> viaCities { get { return _viaCities.AsReadOnly(); } }
        /// <summary>
        /// Each read builds a new list: the start city, then the via cities in order, then the
        /// destination, so n via cities give n + 2 entries.
        /// </summary>
        public ReadOnlyCollection<ICityInfo> citiesOnJourney
        {
            get
            {
                List<ICityInfo> citiesOnJourney = new List<ICityInfo>();
                citiesOnJourney.Add(startCity);
                foreach (var viaCity in viaCities)
                {
                    citiesOnJourney.Add(viaCity.viaCity);
                }
                citiesOnJourney.Add(destinationCity);
                return citiesOnJourney.AsReadOnly();
            }
        }
        public string timetableVariable { get { return _timetableVariable; } }
        public IJourneyExtraInfo info { get { return _info; } }
        public float surfaceDistance { get { return _surfaceDistance; } }
        /// <summary>
        /// Maps a distance along the whole journey to a point by finding the leg that distance
        /// falls on and asking that leg for the coordinates at the remaining offset.
        /// </summary>
        public Vector2 GetCoordinatesAtDistance(float distance)
        {
            InterCityRoute interCityRoute;
            float routeDistance = CalcInterCityRouteAtDistance(distance, out interCityRoute);
            return interCityRoute.GetCoordinatesAtDistance(routeDistance);
        }

        /// <summary>
        /// Returns 0 for the start city and the total for the destination. A via city gets the
        /// cumulative length up to the end of the first leg ending there, capped at the total: with
        /// legs of 100 and 150, the city between them gives 100. A city not on the journey gives
        /// float.MaxValue.
        /// </summary>
        public float DistanceRequiredToHit(ICityInfo city)
        {
            if (city == startCity)
                return 0;
            if (city == destinationCity)
                return surfaceDistance;

            float distanceCovered = 0.0f;
            foreach (InterCityRoute interCityRoute in interCityRoutes)
            {
                float distance = interCityRoute.surfaceDistance;
                distanceCovered += distance;
                if (interCityRoute.endCity == city)
                    return Mathf.Min(distanceCovered, surfaceDistance);
            }

            return float.MaxValue;
        }

        /// <summary>
        /// Uses the same leg lookup as GetCoordinatesAtDistance but returns that leg's heading.
        /// </summary>
        public float HeadingDirectionAtDistance(float distance)
        {
            InterCityRoute interCityRoute;
            float routeDistance = CalcInterCityRouteAtDistance(distance, out interCityRoute);
            return interCityRoute.HeadingDirectionAtDistance(routeDistance);
        }

        public ReadOnlyCollection<InterCityRoute> interCityRoutes { get { return _interCityRoutes.AsReadOnly(); } }
        /// <summary>
        /// Concatenates each leg's section data, in journey order, into a new list.
        /// </summary>
        public IEnumerable<RouteSectionData> routeSectionDatas
        {
            get
            {
                IList<RouteSectionData> routeDatas = new List<RouteSectionData>();
                foreach (var interCityRoute in interCityRoutes)
                {
                    routeDatas.AddRange(interCityRoute.routeSectionDatas);
                }

                return routeDatas;
            }
        }

        /// <summary>
        /// Uses the first via city scheduled on that day with an hour set; days with no such via
        /// city fall back to the default story time.
        /// </summary>
        public Utils.Time TimeOfContentOnDay(int dayNumber)
        {
            foreach (var viaCity in viaCities)
            {
                if (viaCity.onDay == dayNumber && viaCity.hourOfDay != kInvalidHourOfDay)
                    return Utils.Time.ForHours(viaCity.hourOfDay);
            }

            return GameData.Constants.kJourneyDefaultStoryTime;
        }
        
        /// <summary>
        /// The first via city scheduled on the given day wins. Otherwise the destination matches
        /// only when the day equals info.numberOfDays, and any other day gives null. Via cities
        /// without "onDay" carry -1, so they never match a day of 0 or more.
        /// </summary>
        public ICityInfo CityToHitOnDay(int dayNumber)
        {
            foreach (var viaCity in viaCities)
            {
                if (viaCity.onDay == dayNumber)
                    return viaCity.viaCity;
            }
            if (info.numberOfDays == dayNumber)
                return destinationCity;
            
            return null;
        }
        
        /// <summary>
        /// Returns days plus hours from the first via city that matches and has an hour, so onDay 2
        /// with hour 9 gives two days and nine hours. Matches without an hour are skipped. A city
        /// not found this way, including the start and destination unless they are listed as via
        /// cities, gives Time.minValue.
        /// </summary>
        public Utils.Time TimeToHitCityFromJourneyStart(ICityInfo city)
        {
            foreach (var viaCity in viaCities)
            {
                if (viaCity.viaCity == city)
                {
                    int dayNumber = viaCity.onDay;
                    int hourValue = viaCity.hourOfDay;
                    if (hourValue != kInvalidHourOfDay)
                        return Utils.Time.ForDays(dayNumber) + Utils.Time.ForHours(hourValue);
                }
            }
            
            return Utils.Time.minValue;
        }

        /// <summary>
        /// A route counts as unspecifically named only while it is clued.
        /// </summary>
        public bool unspecificallyNamed { get { return _unspecificRouteName && !notClued; } }
        /// <summary>
        /// A journey is not clued while an unlock variable exists, or while the game has fewer
        /// completions than this journey needs.
        /// </summary>
        public bool notClued { get { return unlockVariable != null || !existsInPlaythrough; } }
        public int numCompletionsNeededToUnlock { get { return _numCompletionsNeededToUnlock; } }
        /// <summary>
        /// A journey needing 0 completions exists from the first playthrough; one needing 2 appears
        /// once the game reports 2 completions.
        /// </summary>
        public bool existsInPlaythrough { get { return numCompletionsNeededToUnlock <= GameData.Static.gameData.game.numberOfCompletions; } }
        public string unlockVariable { get { return _unlockVariable; } }
        public string lockVariable { get { return _lockVariable; } }
        public string listedInTimetableVariable { get { return _listedInTimetableVariable; } }
        public string bribeFreeVariable { get { return _bribeFreeVariable; } }
        public string makeFreeVariable { get { return _makeFreeVariable; } }
        public string storyKnot { get { return _storyKnot; } }
        public string departKnot { get { return _departKnot; } }

        public bool providesNewspaper { get { return _providesNewspaper; } }

        public int speed
        {
            get
            {
                // Integer division of distance by days, so the result truncates and numberOfDays
                // must be nonzero: 1000 over 2 days gives 500, which is fast, and 1003 over 4
                // gives 250.
                return info.distance / info.numberOfDays;
            }
        }

        public bool isFast
        {
            get { return speed >= kJourneySpeedFast; }
        }

        public bool isSlow
        {
            // A one-day journey is never slow, while 500 over 2 days gives 250 and is slow.
            get { return speed <= kJourneySpeedSlow && info.numberOfDays >= kMinDaysToConsiderSlow; }
        }

        public bool hasLimitedLuggage
        {
            get { return info.luggage.hasLimitedLuggage; }
        }

        public bool isRoughGoing
        {
            get
            {
                int healthEffectPerDay = GameData.Static.journeyData.HealthEffectPerDayOfJourney(this);
                // A harmful effect is negative, so it is negated before comparing: an effect of
                // -320 per day or lower counts as rough.
                return (-1 * healthEffectPerDay) >= kHealthCostPerDayOfRoughJourney;
            }
        }

        public bool isCustom { get { return false; } }

        public MoneyValue pricePerDay
        {
            // Takes the ticket cost from the global journey data and spreads it evenly over the
            // journey's days.
            get { return GameData.Static.journeyData.CostOfTicketForJourney(this) / info.numberOfDays; }
        }

        public bool isCheap
        {
            get { return pricePerDay <= kCheapPricePerDay; }
        }

        public bool isExpensive
        {
            get { return pricePerDay >= kExpensivePricePerDay; }
        }

        public string SubstituteWord(string substitutedWord)
        {
            if (_substituteWords != null)
            {
                // If there is no substitution for the word, or the journey had no
                // "text-generation" table, the input word is returned unchanged.
                string word = _substituteWords.GetOrDefault(substitutedWord);
                if (word != null)
                    return word;
            }
            return substitutedWord;
        }

        /// <summary>
        /// Concatenates every leg's route points, in journey order, into a new list on each read.
        /// </summary>
        public IList<Vector2> journeyPoints
        {
            get
            {
                IList<Vector2> journeyPoints = new List<Vector2>();
                foreach (InterCityRoute route in interCityRoutes)
                {
                    journeyPoints.AddRange(route.routePoints);
                }
                return journeyPoints;
            }
        }

        /// <summary>
        /// Delegates to the owning MapData, so it works only once _owner is set.
        /// </summary>
        public Utils.ReadOnlyDictionary<string, ICityInfo> cities { get { return mapData.cities; } }

        /// <summary>
        /// Finds the first leg whose cumulative end reaches the distance and returns the offset
        /// into that leg, clamped to the leg's length. With legs of 100 and 150, a distance of 180
        /// picks the second leg at offset 80, and a negative distance gives the first leg at 0.
        /// </summary>
        private float CalcInterCityRouteAtDistance(float distance, out InterCityRoute interCityRoute)
        {
            float distanceCovered = 0.0f;
            foreach (InterCityRoute route in interCityRoutes)
            {
                float distanceOnRoute = route.surfaceDistance;
                float distanceAtEndOfRoute = distanceCovered + distanceOnRoute;
                if (distanceAtEndOfRoute >= distance)
                {
                    interCityRoute = route;
                    return Mathf.Clamp(distance - distanceCovered, 0.0f, route.surfaceDistance);
                }
                distanceCovered = distanceAtEndOfRoute;
            }

            // Reached only for a distance past the journey's end, which gives the last leg at its
            // full length, that is, the end of the journey.
            interCityRoute = interCityRoutes[interCityRoutes.Count - 1];
            return interCityRoute.surfaceDistance;
        }
    }
}

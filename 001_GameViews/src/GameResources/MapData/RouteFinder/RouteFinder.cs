using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GameData;
using GameData.Clues;

namespace GameResources.MapData.RouteFinder
{
    /// <summary>
    /// Finds the earliest-arriving route from the start city to the end city. The search runs in
    /// the constructor, and the best route to every city it reaches stays available through
    /// RouteTo.
    /// </summary>
    public class RouteFinder
    {	
        public struct InitData {
            public ICityInfo startCity;
            public ICityInfo endCity;
			public int startDayNumber;
            public IDictionary<ICityInfo, IList<Clue>> knownClues;
            public ICollection<IJourneyInfo> visibleJourneys;
            public int playthroughIndex;
            public Func<IJourneyInfo, bool> isSpecificInformationAvailableForJourneyCallback;
            public Func<IJourneyInfo, int> daysUntilNextSailingAboardStartJourneyCallback;
            public Func<Utils.Time, IJourneyInfo, int> daysUntilNextSailingAfterCallback;
            public Func<ICityInfo, bool> haveVisitedCityCallback;


            #region Asserts

            /// <summary>
            /// Avoiding visited cities is switched on simply by supplying the callback, so the
            /// matching check in GetIsValid always passes.
            /// </summary>
            public bool avoidVisitedCities { get { return haveVisitedCityCallback != null; } }

            /// <summary>
            /// Every callback may be null; each use either falls back to an estimate or checks the
            /// callback before calling it.
            /// </summary>
            public bool GetIsValid() {
                bool isValid = true;
                isValid = isValid && startCity != null;
                isValid = isValid && endCity != null;
                isValid = isValid && startDayNumber >= 0;
                isValid = isValid && playthroughIndex >= 0;
                isValid = isValid && (!avoidVisitedCities || haveVisitedCityCallback != null); // If should avoid visited cities, need to be able to ask if we've visited them
                return isValid;
            }
        
            #endregion


            public override string ToString ()
            {
                return string.Format ("InitData: startCity: {0}, endCity: {1}, startDayNumber: {2}, visibleJourneys:{3}, playthroughIndex:{4}, avoidVisitedCities:{5}, haveVisitedCityCallback:{6}", startCity, endCity, startDayNumber, visibleJourneys, playthroughIndex, avoidVisitedCities, haveVisitedCityCallback);
            }
        }
		
		// private structs
		private struct WorkingData
		{
            public IDictionary<ICityInfo, IList<Clue>> knownClues;
            public ICollection<IJourneyInfo> visibleJourneys;
            public int playthroughIndex;
            public Func<IJourneyInfo, bool> isSpecificInformationAvailableForJourneyCallback;
            public Func<IJourneyInfo, int> daysUntilNextSailingAboardStartJourneyCallback;
            public Func<Utils.Time, IJourneyInfo, int> daysUntilNextSailingAfterCallback;
            public Func<ICityInfo, bool> haveVisitedCityCallback;

            #region Asserts

            public bool avoidVisitedCities { get { return haveVisitedCityCallback != null; } }

            #endregion


            /// <summary>
            /// Start, end and start day go into fields on the finder rather than here, because they
            /// describe the search result.
            /// </summary>
            public WorkingData(InitData initData)
			{
				knownClues = initData.knownClues;
				visibleJourneys = initData.visibleJourneys;
				playthroughIndex = initData.playthroughIndex;
				isSpecificInformationAvailableForJourneyCallback = initData.isSpecificInformationAvailableForJourneyCallback;
				daysUntilNextSailingAboardStartJourneyCallback = initData.daysUntilNextSailingAboardStartJourneyCallback;
                haveVisitedCityCallback = initData.haveVisitedCityCallback;
                daysUntilNextSailingAfterCallback = initData.daysUntilNextSailingAfterCallback;
            }
		}

        private struct RouteTiming {
            public Utils.Time delay;
            public Utils.Time duration;
            public bool approximated;
        }

        // Private member data
        ICityInfo _startCity;
        ICityInfo _endCity;
		int _startDayNumber;
        Dictionary<ICityInfo, ComputedRoute> _bestRouteToCity = new Dictionary<ICityInfo, ComputedRoute>();


        public RouteFinder(InitData initData)
        {
			_startCity = initData.startCity;
			_endCity = initData.endCity;
			_startDayNumber = initData.startDayNumber;

			WorkingData workingData = new WorkingData(initData);
            
			CalculateBestRoute(workingData);
        }


        #region Properties

		public ICityInfo startCity {
			get {
				return _startCity;
			}
		}
		
		public int startDayNumber {
			get {
				return _startDayNumber;
			}
		}

		public ICityInfo endCity {
			get {
				return _endCity;
			}
		}

        #endregion


        #region Getters

		public ComputedRoute RouteTo( ICityInfo city ) {
			return _bestRouteToCity.GetOrDefault(city);
		}

		public ComputedRoute bestRoute {
			get {
				return _bestRouteToCity.GetOrDefault(endCity);
			}
		}

        #endregion


        #region API

        // Create a RouteFinder from the given city to London, without any knowledge about known clues
        // returns an instance of RouteFinder
        public static RouteFinder CreateGlobalRouteFinderFromCity(ICityInfo city) {
			InitData initData = new InitData();
			initData.startCity = city;
			initData.startDayNumber = 0;
			// Assumes the map contains a city keyed "London"; the indexer throws if it does not.
			initData.endCity = Static.mapData.cities["London"];
            return new RouteFinder(initData);
        }

        public static RouteFinder InitUsingTheoreticalInformationWithStartingCity ( ICityInfo startingCity, ICityInfo endingCity ) {
            InitData initData = new InitData();
            initData.startCity = startingCity;
            initData.startDayNumber = 0;
			initData.endCity = endingCity;

			// No knowledge - none of these callbacks should be specified
			initData.knownClues = null;
            return new RouteFinder(initData);
        }

        public static RouteFinder CreateUsingGenerousInformation( ICityInfo startCity, ICityInfo endCity, int dayNumber ) {
            InitData initData = new InitData();
            initData.startCity = startCity;
            initData.startDayNumber = dayNumber;
            initData.endCity = endCity;
			
			// With no information callback, every leg after the first is estimated, so the
			// resulting routes are marked approximated.
			initData.knownClues = null;
            return new RouteFinder(initData);
        }

        #endregion


        #region Route Finding

        /// <summary>
        /// Searches level by level, relaxing each frontier city's outgoing journeys, and stores a
        /// route for a city only when it arrives strictly earlier.
        /// </summary>
        void CalculateBestRoute(WorkingData workingData)
        {
			RouteFinderLog("****** Starting search for route from " + startCity.name + " to " + endCity.name + "....");

            ICollection<IJourneyInfo> visibleJourneys = workingData.visibleJourneys;

            List<ICityInfo> citiesToVisit = new List<ICityInfo> { startCity };
            _bestRouteToCity[startCity] = ComputedRoute.CreateWithStartingCityOnDay(startCity, startDayNumber);
            // Holds the best arrival day at the end city found so far. Any city reached on or
            // after that day cannot improve the answer, which prunes the search.
            int earliestArrivalDayFound = int.MaxValue;  // Can't just use _bestRouteToCity[_endCity] != null, because we want to find the best route to endCity, search every city down that time

            // Repeatedly search lists of cities...
            List<ICityInfo> newCitiesToVisit;
            while (citiesToVisit.Count > 0)
            {
                newCitiesToVisit = new List<ICityInfo>();

                foreach (ICityInfo considerCity in citiesToVisit)
                {
                    // Find all journeys leaving considerCity
                    List<IJourneyInfo> journeysToConsider = new List<IJourneyInfo>(considerCity.outboundJourneys);
                    if (visibleJourneys != null) 
                    {
						// Leaving visibleJourneys null means every outbound journey is considered.
						journeysToConsider = journeysToConsider.Intersect(visibleJourneys).ToList();
					}
					// Work through the journeys in a deterministic order
					journeysToConsider.Sort( (IJourneyInfo lhs, IJourneyInfo rhs) => { return lhs.name.CompareTo(rhs.name); } );

                    ComputedRoute bestRouteToConsideredCity = _bestRouteToCity[considerCity];
                    int considerStartDepartTime = bestRouteToConsideredCity.arrivalDayNumber;
                    // A frontier city's best route may be beaten by the end city's arrival time
                    // after the city was queued.
                    if (considerStartDepartTime < earliestArrivalDayFound) {
						RouteFinderLog("Looking at routes from " + considerCity.name + " on day " + considerStartDepartTime + "...");

                        // For all these journeys, calculate the time to the other city (and therefore if it's an improvement)...
                        foreach (IJourneyInfo outgoingJourney in journeysToConsider)
                        {
                            ICityInfo cityArrivingAt = outgoingJourney.destinationCity;
                            
                            Utils.Time timeArrivalAtPrevJourneyEnd = EstimateArrivalTimeOf(workingData, bestRouteToConsideredCity.lastJourney);

                            RouteTiming timing = EstimateTimingForJourney(workingData, Utils.Time.ForDays(considerStartDepartTime) + timeArrivalAtPrevJourneyEnd, outgoingJourney);

                            // Arrival is truncated to whole days, so partial-day times are
                            // dropped.
                            int arrivalTime = (int)(Utils.Time.ForDays(considerStartDepartTime) + timing.delay + timing.duration).days;

                            // Timing is computed before this check only so the log can report it;
                            // journeys absent from this playthrough are always skipped.
                            if (!outgoingJourney.existsInPlaythrough)
                            {
                                // This journey doesn't run in this playthrough, so don't look any further
                                RouteFinderLog("Journey to " + cityArrivingAt.name + " is too slow (arriving on day " + arrivalTime + ")");
                                continue;
                            }
                            if (arrivalTime >= earliestArrivalDayFound
                                || (workingData.avoidVisitedCities && workingData.haveVisitedCityCallback(cityArrivingAt)))
                            {
                                // No point in considering any journey that ends up back in a city visited in a previous playthrough
                                // (Or, a journey that is no faster than the current best route)
                                continue;
                            }

                            // However - if it's faster than the best journey we've found to get there...
                            bool hasBeenFasterRouteFoundToCityArrivingAt = false;
                            ComputedRoute bestRouteFoundSoFarArrivingAtCity = _bestRouteToCity.GetOrDefault(cityArrivingAt);
                            if (bestRouteFoundSoFarArrivingAtCity != null)
                            {
                                hasBeenFasterRouteFoundToCityArrivingAt = arrivalTime < bestRouteFoundSoFarArrivingAtCity.arrivalDayNumber;
								if (hasBeenFasterRouteFoundToCityArrivingAt) {
									RouteFinderLog ("Beaten previous best route to " + cityArrivingAt.name);
								}
                            }
                            else
                            {
                                // No previous journey found at all so by default it must be faster
                                hasBeenFasterRouteFoundToCityArrivingAt = true;
                            }
                            if (hasBeenFasterRouteFoundToCityArrivingAt)
                            {
                                // Create new route
                                ComputedRoute bestRouteFoundWithThisJourney = ComputedRoute.CreateByExtendingRoute(bestRouteToConsideredCity, cityArrivingAt, arrivalTime, outgoingJourney, timing.approximated);

                                // And store it
                                _bestRouteToCity[cityArrivingAt] = bestRouteFoundWithThisJourney;
								RouteFinderLog("Found an " + (bestRouteFoundWithThisJourney.approximated ? "approximate" : "exact") + " link to " + cityArrivingAt.name + ", arriving day " + arrivalTime);

								// If we're not at the end city yet, add cityArrivingAt to list of cities to visit, so we can look continue searching from the next city
								if (cityArrivingAt != _endCity ) {
                                    // London is never expanded further and is never queued twice
                                    // in one frontier.
                                    if (!newCitiesToVisit.Contains(cityArrivingAt) && !cityArrivingAt.isLondon) {
                                        newCitiesToVisit.Add(cityArrivingAt);   // We can play the game "fast forward" so it doesn't matter how quickly it is to get to London, it won't warrant a deeper search
                                    }
								} else if (arrivalTime < earliestArrivalDayFound) {
									earliestArrivalDayFound = arrivalTime;
									RouteFinderLog("Made it! New best time found, arriving on day " + arrivalTime);
								}
                            }
                        }
					} else {
						RouteFinderLog("Route to " + considerCity.name + " is too slow after all!");
					}
                }
                citiesToVisit = newCitiesToVisit;
            }

			if ( bestRoute != null ) {
				RouteFinderLog("******** Best route to " + endCity.name + " found! Arrives on day " + bestRoute.arrivalDayNumber);
			} else {
				RouteFinderLog("******** Could not find route to " + endCity.name);
			}
        }

        /// <summary>
        /// Journeys leaving the start city always count as known. With no callback at all, every
        /// journey counts as unknown.
        /// </summary>
        bool NoSpecificInformationAvailableForJourney(WorkingData workingData, IJourneyInfo journey) {
            if (workingData.isSpecificInformationAvailableForJourneyCallback != null) {
                // We know about everything starting at the original travel agency city
                bool isLeavingTravelAgency = journey.startCity == _startCity;
                return !isLeavingTravelAgency && !workingData.isSpecificInformationAvailableForJourneyCallback(journey);
            }
            return true;
        }

        // If you have a journey, that's the time you arrive at the end of that journey, otherwise assume a sensible amount of time until you flew.
        Utils.Time EstimateArrivalTimeOf(WorkingData workingData, IJourneyInfo journey) {
            if (journey != null && NoSpecificInformationAvailableForJourney(workingData, journey)) {
                // An unknown previous leg is assumed to arrive 16 hours into its day. The start
                // city has no previous leg and uses zero.
                return Utils.Time.ForHours(16);	// - estimate that you'll get some sleep on the plane/wherever
            } else {
                return journey != null ? journey.info.arrivalTime : Utils.Time.zero;
            }
        }
        
        RouteTiming EstimateTimingForJourney(WorkingData workingData, Utils.Time previousJourneyArrivalTime, IJourneyInfo consideredJourney)
        {
            RouteTiming timing = new RouteTiming();
            timing.approximated = false;
            
            // Delay until start of journey
            bool isFirstJourney = consideredJourney.startCity == startCity;
            if (isFirstJourney) {
                // First journey - assume we know the tickets/flights for the travel agency we didn't discover in last playthrough
                // Not know what Clues the Final Clue requires, we can't know if we know when our first Journey leaves is going to be
                // (The UC within the game won't know this either, so if you waited until the exact time when your known route set off without watching the cinematic, you can't gives yourself an advantage this way)
                int delay = (workingData.daysUntilNextSailingAboardStartJourneyCallback != null) ? workingData.daysUntilNextSailingAboardStartJourneyCallback(consideredJourney) : 0;
                timing.delay = Utils.Time.ForDays (delay);
            }
            else
            {
                if (NoSpecificInformationAvailableForJourney(workingData, consideredJourney)) {
                    timing.approximated = true;
                    timing.delay = Utils.Time.ForDays(1);
                }
                else {
                    // Only reached when the information callback exists, because otherwise every
                    // non-first leg takes the estimate branch. It still assumes
                    // daysUntilNextSailingAfterCallback is set.
                    timing.delay = Utils.Time.ForDays (workingData.daysUntilNextSailingAfterCallback(previousJourneyArrivalTime, consideredJourney));
                }
            }
            
            // Actual journey
            if (NoSpecificInformationAvailableForJourney(workingData, consideredJourney)) {
                timing.approximated = true;
                const int kApproximateAverageTravelSpeed = 300;	// Purely made anme, ~speed of plane
                // Integer division plus one day, so 650 units of distance gives 650/300 + 1 = 3
                // days, and even a zero distance takes 1 day.
                timing.duration = Utils.Time.ForDays(consideredJourney.surfaceDistance/kApproximateAverageTravelSpeed + 1);
            }
            else {
                timing.duration = Utils.Time.ForDays( consideredJourney.info.numberOfDays );
            }
            
            return timing;
        }

        #endregion


        #region Debug Utilities

        void RouteFinderLog(string logEntry) { }
        #endregion
    }
}

/*
 * Records one candidate route as a list of stages, each a city with its arrival day and the
 * journey used to reach it; the first stage has no journey. Routes are built only through the two
 * static factories. Each extension returns a new ComputedRoute made from an existing one plus one
 * stage. The approximated and meridian flags, once set, carry forward into every later extension.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GameData;

namespace GameResources.MapData.RouteFinder
{	
	public class ComputedRoute {
		// Memeber variables
		bool _approximated;
		List<ComputedRouteElement> _routeStages;
		/// <summary>
		/// Set when any leg runs from more than 0.75 east of London to less than 0.25, e.g. from
		/// 0.9 to 0.1; the existing route's flag is ORed in, so the flag persists.
		/// </summary>
		bool _crossesMeridianLine;
		
		// Memeber functions
		private ComputedRoute( ICityInfo startCity, int dayNumber ) {
			_routeStages = new List<ComputedRouteElement>();
			_routeStages.Add( new ComputedRouteElement(startCity, dayNumber, null) );
		}
		
		private ComputedRoute( ComputedRoute existingRoute, ICityInfo newCity, int newCityDayNumber, IJourneyInfo journey, bool isThisLegApproximated ) {
			_routeStages = existingRoute._routeStages.CopyShallow();
			_approximated = existingRoute.approximated || isThisLegApproximated;
			_crossesMeridianLine = existingRoute.crossesMeridianLine || (journey.startCity.distanceEastOfLondon > 0.75f && journey.destinationCity.distanceEastOfLondon < 0.25f);
			_routeStages.Add( new ComputedRouteElement(newCity, newCityDayNumber, journey) );
		}
		
		// Properties
		public bool approximated {
			get {
				return _approximated;
			}
		}
		
		/// <summary>
		/// Skips the starting stage's null journey, so a route of n stages yields n-1 journeys in
		/// travel order.
		/// </summary>
		public IList<IJourneyInfo> journeys {
			get {
				var journeys = new List<IJourneyInfo>();
				foreach ( ComputedRouteElement routeElement in _routeStages ) {
					IJourneyInfo journey = routeElement.incomingJourney;
					if ( journey != null ) {
						journeys.Add( journey );
					}
				}
				return journeys.AsReadOnly();
			}
		}
		
		/// <summary>
		/// Lists each journey's via cities before its arrival city; for start A and one journey to
		/// C via B, the result is A, B, C.
		/// </summary>
		public IList<ICityInfo> citiesOnRoute {
			get {
				var citiesList = new List<ICityInfo>();
				foreach ( ComputedRouteElement routeElement in _routeStages ) {
					IJourneyInfo journey = routeElement.incomingJourney;
					if ( journey != null ) {
						foreach ( IViaCityInfo viaCityInfo in journey.viaCities ) {
							citiesList.Add( viaCityInfo.viaCity );
						}
					}
					citiesList.Add( routeElement.city );
				}
				return citiesList.AsReadOnly();
			}
		}
		
		/// <summary>
		/// Null for a route that holds only its starting city.
		/// </summary>
		public IJourneyInfo lastJourney {
			get {
				ComputedRouteElement lastRouteElement = _routeStages.Last();
				return lastRouteElement.incomingJourney;
			}
		}
		
		/// <summary>
		/// A starting day of 3 and a final arrival day of 10 give 7.
		/// </summary>
		public int durationOfRouteInDays {
			get {
				return arrivalDayNumber - departDayNumber;
			}
		}
		
		public int departDayNumber {
			get { 
				return _routeStages[0].arrivalDayNumber;
			}
		}
		
		public ICityInfo startCity {
			get {
				return _routeStages[0].city;
			}
		}
		
		public int arrivalDayNumber {
			get {
				return _routeStages.Last().arrivalDayNumber;
			}
		}
		
		public ICityInfo endCity {
			get {
                return _routeStages.Last().city;
			}
		}
		
		public bool crossesMeridianLine {
			get {
				return _crossesMeridianLine;
			}
		}
		
		// API
        public static ComputedRoute CreateWithStartingCityOnDay( ICityInfo city, int dayNumber )
        {
            return new ComputedRoute( city, dayNumber );
        }

        public static ComputedRoute CreateByExtendingRoute( ComputedRoute existingRoute, ICityInfo newCity, int newCityDayNumber, IJourneyInfo journey, bool isThisLegApproximated ) 
		{
            return new ComputedRoute( existingRoute, newCity, newCityDayNumber, journey, isThisLegApproximated );
		}
	};
}

/*
 * Holds one stage of a computed route: the city reached, the day of arrival and the incoming
 * journey, which is null for a starting stage; the properties only read the public fields.
 */
using UnityEngine;

using GameData;

namespace GameResources.MapData.RouteFinder
{
	public class ComputedRouteElement {
		public int _arrivalDayNumber;
		public ICityInfo _city;
		public IJourneyInfo _incomingJourney;

		public ComputedRouteElement( ICityInfo arrivesAtCity, int onDay, IJourneyInfo viaJourney ) {
			_city = arrivesAtCity;
			_arrivalDayNumber = onDay;
			_incomingJourney = viaJourney;
		}

		public int arrivalDayNumber {
			get {
				return _arrivalDayNumber;
			}
		}
		
		public ICityInfo city {
			get {
				return _city;
			}
		}

		public IJourneyInfo incomingJourney {
			get {
				return _incomingJourney;
			}
		}
		
		public string description {
			get {
				return city.name + " (on day " + arrivalDayNumber + ") (arriving via " + _incomingJourney.name;
			}
		}
    }
}

/*
 * Builds a city from its JSON entry in the constructor and then only answers questions about it.
 * The map data that owns it adds outbound journeys afterwards, one call per journey.
 * distanceEastOfLondon reads the owner's city map on every call, so it needs a city keyed "London"
 * to be present by then.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameResources.MapData
{
    /// <summary>
    /// A city read from one entry of the map data's "cities": location [x, y] (required),
    /// displayName, continent, gradientName, hasMarket, hasBank, hasHotel, market {marketName,
    /// description} and isFakeCity (all optional). Journeys register as outbound once read.
    /// </summary>
    internal class CityInfo : ICityInfo
    {
        private const string kLondonName = "London";

        /// <summary>
        /// Kept only so distanceEastOfLondon can find London among the owner's cities.
        /// </summary>
        private MapData _owner;
        private string _name;
        private string _displayName;
        private Vector2 _location;
        private string _continent;
        private string _gradientName;
        private bool _hasMarket;
        private bool _hasBank;
        private bool _hasHotel;
        private CityMarketInfo _market;
        private bool _isFakeCity;
        /// <summary>
        /// Starts empty and grows only through AddOutboundJourney.
        /// </summary>
        private List<IJourneyInfo> _outboundJourneys = new List<IJourneyInfo>();

        public CityInfo(MapData owner, string name, JToken cityData)
        {
            _owner = owner;
            _name = name;
            // The first two numbers become x and y, and any further numbers are ignored.
            float[] location = cityData["location"].ToObject<float[]>();
            _location = new Vector2(location[0], location[1]);
            _displayName = cityData.ChildAsObject<string>("displayName");
            _continent = cityData.ChildAsObject<string>("continent");
            _gradientName = cityData.ChildAsObject<string>("gradientName");
            _hasMarket = cityData.ChildAsObject<bool>("hasMarket");
            _hasBank = cityData.ChildAsObject<bool>("hasBank");
            _hasHotel = cityData.ChildAsObject<bool>("hasHotel");
            _market = cityData.ChildAsObject<CityMarketInfo>("market");
            _isFakeCity = cityData.ChildAsObject<bool>("isFakeCity");
        }

        public void AddOutboundJourney(IJourneyInfo journey)
        {
            // There is no duplicate check, so adding a journey twice lists it twice.
            _outboundJourneys.Add(journey);
        }

        /*
         * ICityInfo implementation
         */
        public string name { get { return _name; } }
        public string displayName { get { return _displayName; } }
        public Vector2 location { get { return _location; } }
        public string continent { get { return _continent; } }
        /// <summary>
        /// Compares the map key, not displayName.
        /// </summary>
        public bool isLondon { get { return _name == kLondonName; } }
        public bool isFakeCity { get { return _isFakeCity; } }
        public string gradientName { get { return _gradientName; } }
        public bool hasMarket { get { return _hasMarket; } }
        public bool hasBank { get { return _hasBank; } }
        public bool hasHotel { get { return _hasHotel; } }
        public CityMarketInfo market { get { return _market; } }
        /// <summary>
        /// The x offset from London is wrapped into 0..1. For example, with London at x 0.5 and the
        /// city at 0.2, the offset -0.3 wraps to 0.7.
        /// </summary>
        public float distanceEastOfLondon { get { return Utils.Maths.Wrap(location.x - _owner.cities[kLondonName].location.x, 0.0f, 1.0f); } }
        /// <summary>
        /// The read-only view wraps the live list, so journeys added later still show through a
        /// view taken earlier.
        /// </summary>
        public ReadOnlyCollection<IJourneyInfo> outboundJourneys { get { return _outboundJourneys.AsReadOnly(); } }

        public float DistanceFrom(ICityInfo city)
        {
            // Measures straight between the two locations, not along any journey route.
            return GlobeMaths.SurfaceDistanceBetweenCoordinates(location, city.location);
        }
    }
}

using System.Collections.Generic;
using System.Collections.ObjectModel;
using GameData;
using Newtonsoft.Json.Linq;

namespace GameResources.MapData
{
    /// <summary>
    /// The "info" of a journey in the map data: name, transportType, numberOfDays, cost (whole
    /// pounds), departuresPerWeek, departureTime and arrivalTime (hours of the day) and luggage
    /// are required; routeNameForUseInClues (defaults to the name), journeySet, isFlexiblyTimed
    /// and tags are optional. The distance is measured from the journey's route.
    /// </summary>
    internal class JourneyExtraInfo : IJourneyExtraInfo
    {
        private string _name;
        private string _routeNameForUseInClues;
        private string _transportType;
        private string _journeySet;
        private int _departuresPerWeek;
        private MoneyValue _cost;
        private int _numberOfDays;
        private Utils.Time _departureTime;
        private Utils.Time _arrivalTime;
        private bool _isFlexiblyTimed;
        private int _distance;
        private IJourneyLuggageInfo _luggage;
        private ReadOnlyCollection<string> _tags;

        /// <summary>
        /// The owner's route must be built first, since the distance is read from it.
        /// </summary>
        public JourneyExtraInfo(JourneyInfo owner, JToken infoData)
        {
            _name = infoData["name"].ToObject<string>();
            _routeNameForUseInClues = infoData.ChildAsObject<string>("routeNameForUseInClues") ?? _name;
            _transportType = infoData["transportType"].ToObject<string>();
            _journeySet = infoData.ChildAsObject<string>("journeySet");
            _departuresPerWeek = infoData["departuresPerWeek"].ToObject<int>();
            _cost = MoneyValue.ForPounds(infoData["cost"].ToObject<int>());
            _numberOfDays = infoData["numberOfDays"].ToObject<int>();
            _departureTime = Utils.Time.ForHours(infoData["departureTime"].ToObject<float>());
            _arrivalTime = Utils.Time.ForHours(infoData["arrivalTime"].ToObject<float>());
            _isFlexiblyTimed = infoData.ChildAsObject<bool>("isFlexiblyTimed");
            _distance = (int)GlobeMaths.SurfaceDistanceInMiles(owner.surfaceDistance);
            _luggage = new JourneyLuggageInfo(this, infoData["luggage"]);
            _tags = (infoData.ChildAsObject<List<string>>("tags") ?? new List<string>()).AsReadOnly();
        }

        /*
         * IJourneyExtraInfo implementation
         */
        public string name { get { return _name; } }
        public string routeNameForUseInClues { get { return _routeNameForUseInClues; } }
        public string transportType { get { return _transportType; } }
        public string journeySet { get { return _journeySet; } }
        public int departuresPerWeek { get { return _departuresPerWeek; } }
        public MoneyValue cost { get { return _cost; } }
        public int numberOfDays { get { return _numberOfDays; } }
        public Utils.Time departureTime { get { return _departureTime; } }
        public Utils.Time arrivalTime { get { return _arrivalTime; } }
        public bool isFlexiblyTimed { get { return _isFlexiblyTimed; } }
        public int distance { get { return _distance; } }
        public IJourneyLuggageInfo luggage { get { return _luggage; } }
        public ReadOnlyCollection<string> tags { get { return _tags; } }
    }
}

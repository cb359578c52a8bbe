/*
 * Describes one intermediate stop of a journey: the city, its optional day and hour, and its
 * distance from the journey start. JourneyInfo fills in that distance through the setter once the
 * legs are built.
 */
using Newtonsoft.Json.Linq;
using static Utils;

namespace GameResources.MapData
{
    internal class ViaCityInfo : IViaCityInfo
    {
        private JourneyInfo _owner;
        private ICityInfo _viaCity;
        private int _onDay;
        private int _hourOfDay;
        private float _surfaceDistance;

        public ViaCityInfo(JourneyInfo owner, JToken viaCityData)
        {
            // The owner is set first because the cities lookup below reads through it.
            _owner = owner;

            var viaCityName = viaCityData["viaCity"].ToObject<string>();
            _viaCity = cities[viaCityName];

            var onDay = viaCityData["onDay"];
            // A missing "onDay" becomes -1 and a missing "hour" becomes kInvalidHourOfDay, and the
            // schedule queries in JourneyInfo skip both values.
            _onDay = onDay == null ? -1 : onDay.ToObject<int>();

            var hourOfDay = viaCityData["hour"];
            _hourOfDay = hourOfDay == null ? JourneyInfo.kInvalidHourOfDay : hourOfDay.ToObject<int>();
        }

        /*
         * IViaCityInfo implementation
         */
        public ICityInfo viaCity { get { return _viaCity; } }
        public int onDay { get { return _onDay; } }
        public int hourOfDay { get { return _hourOfDay; } }
        public float surfaceDistance { get { return _surfaceDistance; } set { _surfaceDistance = value; } }
        public ReadOnlyDictionary<string, ICityInfo> cities { get { return _owner.cities; } }
    }
}

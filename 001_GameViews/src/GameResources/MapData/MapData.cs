/*
 * Loads the map description from a bundled JSON text resource when the Unity component wakes, then
 * serves it as read-only lookups. Awake fills in tags, transport groupings, journey types and
 * cities, and then journeys. Journeys need the cities and a RouteGenerator built from a second,
 * route-data resource. Each journey is registered as outbound on its start city as it is read. The
 * lookup helpers scan these tables linearly, and every property reads a field that Awake sets, so
 * nothing here should be queried before Awake has run.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using static Utils;
using static Utils.Profiling;
using GameData;

namespace GameResources.MapData
{
    public class MapData : MonoBehaviour, IMapData
    {
        /// <summary>
        /// Resource paths as Resources.Load expects them, relative to a Resources folder and
        /// without a file extension.
        /// </summary>
        private const string mapDataResourceLocation = "Imported/GameData/mapdata";
        private const string routeDataResourceLocation = "Imported/GameData/routedata";

        public GameViews.Globe.GradientMap gradientMap;

        private Tags _tags;
        /// <summary>
        /// Each of these maps a group name to the transport types in that group; the
        /// FromTransportType helpers invert them by searching.
        /// </summary>
        private Dictionary<string, ReadOnlyCollection<string>> _transportCategories;
        private Dictionary<string, ReadOnlyCollection<string>> _transportMediums;
        private Dictionary<string, ReadOnlyCollection<string>> _transportSizes;
        private Dictionary<string, IJourneyTypeInfo> _journeyTypes;
        private Dictionary<string, ICityInfo> _cities;
        private Dictionary<string, IJourneyInfo> _journeys;
        /// <summary>
        /// A list of the journeys copied once in Awake, kept apart from the dictionary so
        /// allJourneys can be handed out as a collection.
        /// </summary>
        private List<IJourneyInfo> _allJourneys;

        public ITags tags { get { return _tags; } }

        public Utils.ReadOnlyDictionary<string, ReadOnlyCollection<string>> transportCategories { get { return _transportCategories.AsReadOnly(); } }
        public Utils.ReadOnlyDictionary<string, ReadOnlyCollection<string>> transportMediums { get { return _transportMediums.AsReadOnly(); } }
        public Utils.ReadOnlyDictionary<string, ReadOnlyCollection<string>> transportSizes { get { return _transportSizes.AsReadOnly(); } }

        public Utils.ReadOnlyDictionary<string, IJourneyTypeInfo> journeyTypes { get { return _journeyTypes.AsReadOnly(); } }

        public Utils.ReadOnlyDictionary<string, ICityInfo> cities { get { return _cities.AsReadOnly(); } }
        public Utils.ReadOnlyDictionary<string, IJourneyInfo> journeys { get { return _journeys.AsReadOnly(); } }
        public ReadOnlyCollection<IJourneyInfo> allJourneys { get { return _allJourneys.AsReadOnly(); } }

        public IJourneyTypeInfo JourneyTypeForCondition(string condition) { return journeyTypes.GetOrDefault(condition); }

        /// <summary>
        /// Returns the first category whose list contains the type, or null if none does. The scan
        /// follows the dictionary's enumeration order and checks each list in turn.
        /// </summary>
        public string TransportCategoryFromTransportType(string transportType)
        {
            foreach (var entry in transportCategories.Keys)
            {
                if (transportCategories[entry].Contains(transportType))
                    return entry;
            }
            return null;
        }

        public string TransportMediumFromTransportType(string transportType)
        {
            foreach (var entry in transportMediums.Keys)
            {
                if (transportMediums[entry].Contains(transportType))
                    return entry;
            }
            return null;
        }

        /// <summary>
        /// Only the group names "huge" and "small" map to sizes; a type in any other group, or in
        /// no group, is Normal.
        /// </summary>
        public TransportSize TransportSizeFromTransportType(string transportType)
        {
            foreach (var entry in transportSizes.Keys)
            {
                if (transportSizes[entry].Contains(transportType))
                {
                    if (entry == "huge")
                        return TransportSize.Huge;
                    else if (entry == "small")
                        return TransportSize.Small;
                }
            }
            return TransportSize.Normal;
        }

        /// <summary>
        /// Order matters: a journey matches only if its section names, leg by leg, equal the given
        /// sequence exactly, so a reversed list finds nothing. Returns null if no journey matches.
        /// </summary>
        public IJourneyInfo FindJourneyWhichFollowsRouteSections(IEnumerable<string> routeSectionNames)
        {
            foreach (IJourneyInfo journey in journeys.Values)
            {
                var journeyRouteSectionNames = journey.routeSectionDatas.Select(data => data.routeSectionName);
                if (journeyRouteSectionNames.SequenceEqual(routeSectionNames))
                    return journey;
            }

            return null;
        }

        /// <summary>
        /// Compares with Approx.Equals rather than exact equality and returns the first city that
        /// matches, or null.
        /// </summary>
        public ICityInfo FindCityAtLocation(Vector2 location)
        {
            foreach (ICityInfo city in cities.Values)
            {
                Vector2 cityLocation = city.location;
                if (Approx.Equals(cityLocation, location))
                    return city;
            }
            return null;
        }

        public void Awake()
        {
            var timer = new Utils.Profiling.Timer();

            // Load the data
            TextAsset mapDataFile = Resources.Load<TextAsset>(mapDataResourceLocation);
            // Resources.Load returns null for a missing asset, so a missing map-data file fails at
            // this line.
            JToken mapDataRoot = JSON.Deserialise(mapDataFile.text);

            // Tags
            _tags = new Tags(mapDataRoot["tags"]);

            // Transport
            _transportCategories = ReadDictionary(mapDataRoot["transportCategories"]);
            _transportMediums = ReadDictionary(mapDataRoot["transportMediums"]);
            _transportSizes = ReadDictionary(mapDataRoot["transportSizes"]);

            // Journey Types
            _journeyTypes = ReadJourneyTypes(mapDataRoot["journeyTypes"]);

            // Cities
            _cities = ReadCities(mapDataRoot["cities"]);
            Utils.Log("MapData read " + cities.Count + " cities.");

            // Journeys
            _journeys = ReadJourneys(mapDataRoot["journeys"], cities);
            Utils.Log("MapData read " + journeys.Count + " journeys.");

            // Taken after all journeys are read, so it holds the full set.
            _allJourneys = new List<IJourneyInfo>(journeys.Values);


            Utils.Log("MapData initialisation took " + timer.runningTime);

        }

        /// <summary>
        /// Called once per ReadJourneys, so a single generator and one parse of the route data
        /// serve all journeys.
        /// </summary>
        private RouteGenerator CreateRouteGenerator(Utils.ReadOnlyDictionary<string, ICityInfo> cities)
        {
            TextAsset routeDataFile = Resources.Load<TextAsset>(routeDataResourceLocation);
            JToken routeDataRoot = JSON.Deserialise(routeDataFile.text);
            RouteGenerator routeGenerator = new RouteGenerator(routeDataRoot, cities);
            return routeGenerator;
        }

        private static Dictionary<string, ReadOnlyCollection<string>> ReadDictionary(JToken rootToken)
        {
            // Each value in these JSON objects is expected to be an array of strings.
            var dictionary = rootToken.ToObject<Dictionary<string, ReadOnlyCollection<string>>>();
            return dictionary;
        }

        private Dictionary<string, IJourneyTypeInfo> ReadJourneyTypes(JToken journeyTypesData)
        {
            var journeyTypesObject = journeyTypesData as JObject;
            Dictionary<string, IJourneyTypeInfo> journeyTypes = new Dictionary<string, IJourneyTypeInfo>();
            foreach (var pair in journeyTypesObject)
            {
                journeyTypes[pair.Key] = new JourneyTypeInfo(pair.Key, pair.Value);
            }

            return journeyTypes;
        }

        private Dictionary<string, ICityInfo> ReadCities(JToken citiesData)
        {
            var citiesObject = (citiesData as JObject);
            Dictionary<string, ICityInfo> cities = new Dictionary<string, ICityInfo>();
            foreach (var entry in citiesObject)
            {
                // The JSON key serves both as the dictionary key and as the city's name.
                cities[entry.Key] = new CityInfo(this, entry.Key, entry.Value);
            }

            return cities;
        }

        private Dictionary<string, IJourneyInfo> ReadJourneys(JToken journeysData, Utils.ReadOnlyDictionary<string, ICityInfo> cities)
        {
            var journeysObject = (journeysData as JObject);

            var routeGenerator = CreateRouteGenerator(cities);
            Dictionary<string, IJourneyInfo> journeys = new Dictionary<string, IJourneyInfo>();
            foreach (var entry in journeysObject)
            {
                string key = entry.Key;
                IJourneyInfo journey = new JourneyInfo(this, key, entry.Value, routeGenerator);
                // The journey is stored under journey.name, which is the JSON key passed in. Its
                // start city is then cast to CityInfo, which holds for every city that ReadCities
                // builds, and the journey is added to that city's outbound journeys.
                journeys[journey.name] = journey;
                ((CityInfo)journey.startCity).AddOutboundJourney(journey);
            }

            return journeys;
        }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace GameResources.MapData
{
    /// <summary>
    /// The drawn line of one leg, from a start city to an end city, as a list of map coordinates.
    /// Saved with custom journeys, so cities are kept by name and points as plain numbers.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class InterCityRoute
    {
        [JsonProperty] private string _startCityName;
        [JsonProperty] private string _endCityName;
        [JsonProperty] private List<float[]> _points = new List<float[]>();
        [JsonProperty] private List<RouteSectionData> _routeSectionDatas = new List<RouteSectionData>();
        [JsonProperty] private float _surfaceDistance;

        private ICityInfo _startCity;
        private ICityInfo _endCity;

        [JsonConstructor]
        private InterCityRoute()
        {
        }

        public InterCityRoute(ICityInfo startCity)
        {
            _startCity = startCity;
            _startCityName = startCity.name;
        }

        public ICityInfo startCity { get { return _startCity ?? (_startCity = CityNamed(_startCityName)); } }
        public ICityInfo endCity { get { return _endCity ?? (_endCity = CityNamed(_endCityName)); } }
        public float surfaceDistance { get { return _surfaceDistance; } }
        public IEnumerable<RouteSectionData> routeSectionDatas { get { return _routeSectionDatas.AsReadOnly(); } }

        public IList<Vector2> routePoints
        {
            get
            {
                var points = new List<Vector2>();
                for (int i = 0; i < _points.Count; ++i)
                    points.Add(Point(i));
                return points.AsReadOnly();
            }
        }

        public void AddRoutePoint(Vector2 point)
        {
            _points.Add(new[] { point.x, point.y });
        }

        /// <summary>
        /// A section's first point is skipped when it repeats the route's last point, as where two
        /// sections meet at a waypoint.
        /// </summary>
        public void AddRouteSectionPoints(string routeSectionName, Vector2[] points)
        {
            _routeSectionDatas.Add(new RouteSectionData(routeSectionName));
            for (int i = 0; i < points.Length; ++i)
            {
                if (i > 0 || _points.Count == 0 || Point(_points.Count - 1) != points[i])
                    AddRoutePoint(points[i]);
            }
        }

        /// <summary>
        /// Ends the route at a city, adding the city's location as the last point unless the
        /// points already end there, and measures the route.
        /// </summary>
        public void CompleteRoute(ICityInfo endCity, bool hitCityAtEndOfRoute = true)
        {
            _endCity = endCity;
            _endCityName = endCity.name;
            if (hitCityAtEndOfRoute)
                AddRoutePoint(endCity.location);

            _surfaceDistance = 0;
            for (int i = 1; i < _points.Count; ++i)
                _surfaceDistance += GlobeMaths.SurfaceDistanceBetweenCoordinates(Point(i - 1), Point(i));
        }

        public InterCityRoute GetReversedRoute()
        {
            var reversed = new InterCityRoute(endCity);
            for (int i = _points.Count - 1; i >= 0; --i)
                reversed.AddRoutePoint(Point(i));
            reversed._routeSectionDatas.AddRange(_routeSectionDatas);
            reversed._routeSectionDatas.Reverse();
            reversed.CompleteRoute(startCity, false);
            return reversed;
        }

        /// <summary>
        /// Distances outside the route give its first or last point.
        /// </summary>
        public Vector2 GetCoordinatesAtDistance(float distance)
        {
            float proportion;
            int index = SegmentAtDistance(distance, out proportion);
            return index > 0 ? GlobeMaths.LerpCoordinates(Point(index - 1), Point(index), proportion) : Point(0);
        }

        /// <summary>
        /// The heading, in degrees from east toward south on the map, of the line at that distance.
        /// </summary>
        public float HeadingDirectionAtDistance(float distance)
        {
            float proportion;
            int index = SegmentAtDistance(distance, out proportion);
            if (index == 0)
                return 0;
            Vector2 offset = GlobeMaths.OffsetBetweenCoordinates(Point(index - 1), Point(index));
            return Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// The index of the point that ends the line segment at that distance (0 when the route has
        /// a single point), and how far along the segment the distance falls, 0..1.
        /// </summary>
        private int SegmentAtDistance(float distance, out float proportion)
        {
            proportion = 1;
            float covered = 0;
            for (int i = 1; i < _points.Count; ++i)
            {
                float length = GlobeMaths.SurfaceDistanceBetweenCoordinates(Point(i - 1), Point(i));
                if (covered + length >= distance || i == _points.Count - 1)
                {
                    proportion = length > 0 ? Mathf.Clamp01((distance - covered) / length) : 1;
                    return i;
                }
                covered += length;
            }
            return 0;
        }

        private Vector2 Point(int index)
        {
            return new Vector2(_points[index][0], _points[index][1]);
        }

        private static ICityInfo CityNamed(string name)
        {
            return name != null ? Static.mapData.cities[name] : null;
        }
    }
}

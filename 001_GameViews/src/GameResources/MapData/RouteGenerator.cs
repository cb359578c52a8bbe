/*
 * Loads one-way route sections from JSON, each a named polyline between two waypoints, indexes
 * them by start waypoint and records each waypoint's position. To build an InterCityRoute between
 * two cities, it runs A* over the waypoint graph in both directions and keeps whichever result has
 * fewer points. GenerateRouteBetweenCities falls back to a route holding only the start location
 * when no path is found. RouteSection holds the parsed points and their summed surface length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using UnityEngine;
using Newtonsoft.Json.Linq;
using static Utils;

namespace GameResources.MapData
{
	public class RouteGenerator {
		// Private member data
		Utils.ReadOnlyDictionary<string, ICityInfo> m_cities;
		/// <summary>
		/// Each start waypoint maps to all sections leaving it, in load order; sections are stored
		/// only under their start, so travelling back needs a section defined the other way.
		/// </summary>
		Dictionary<string, ReadOnlyCollection<RouteSection>> m_routeSectionsByStartWaypoint = new Dictionary<string, ReadOnlyCollection<RouteSection>>();
		/// <summary>
		/// City names appear here as waypoints too, which is how the one-way search tests that both
		/// cities lie on the network.
		/// </summary>
		Dictionary<string, Vector2> m_waypointLocations = new Dictionary<string, Vector2>();
		
		// Construction
		public RouteGenerator(JToken routeData, Utils.ReadOnlyDictionary<string, ICityInfo> cities) {
			m_cities = cities;
			// Expects routeData to hold a routeSections object whose keys are section names; each
			// value is parsed into a RouteSection and indexed.
			JToken jsonRouteSections = routeData["routeSections"];
			JObject jsonRouteObject = jsonRouteSections as JObject;
			foreach( KeyValuePair<string, JToken> currRouteSection in jsonRouteObject ) {
				RouteSection newSection = new RouteSection(currRouteSection.Value, currRouteSection.Key, cities);
				AddRouteSection(newSection);
			}
		}
		
		// Search Stack Infrastructure
		struct WaypointSearchStackInfo {
			public const int kNewSearchIndex = -1;
			
			public string waypointName;
			public RouteSection routeSection;
			public float totalRouteLength;
            public int currSearchIndex;

			public WaypointSearchStackInfo(string waypointName) {
				this.waypointName = waypointName;
				routeSection = null;
				totalRouteLength = 0;
				currSearchIndex = kNewSearchIndex;
			}
			
			/// <summary>
			/// Describes arriving at a section's end waypoint, with the running length adding this
			/// section's surface length to the previous total, e.g. 120 plus 35 gives 155.
			/// </summary>
			public WaypointSearchStackInfo(RouteSection routeSection, float prevRouteLength) {
				waypointName = routeSection.endWaypointName;
				this.routeSection = routeSection;
				totalRouteLength = prevRouteLength + routeSection.surfaceLength;
				currSearchIndex = kNewSearchIndex;
			}
		}
		
		// RouteSection - internal storage of a route
		class RouteSection {
			public string name;
			public string startWaypointName;
			public string endWaypointName;
			public List<Vector2> pointArray = new List<Vector2>();
			
			public float surfaceLength;
			
			/// <summary>
			/// The pointArrayString holds '#'-separated pieces, each '{x, y}' made of digits and
			/// dots only, so there is no minus sign; '{12.5, 40}#{13, 41.2}' gives two points. A
			/// piece that fails the pattern leaves both groups empty, and float.Parse then throws.
			/// </summary>
			public RouteSection(JToken routeSectionData, string name, Utils.ReadOnlyDictionary<string, ICityInfo> cities) {
				this.name = name;
				startWaypointName = routeSectionData["startWaypointName"].ToObject<string>();
				endWaypointName = routeSectionData["endWaypointName"].ToObject<string>();
				string jsonPointArray = routeSectionData["pointArrayString"].ToObject<string>();
				
				string[] pointStrings = jsonPointArray.Split('#');
				foreach( string currPointString in pointStrings ) {
					System.Text.RegularExpressions.Match regexMatch = System.Text.RegularExpressions.Regex.Match( currPointString, @"^\{([0-9.]+),[ \t]*([0-9.]+)\}$" );
					string xString = regexMatch.Groups[1].Value;
					string yString = regexMatch.Groups[2].Value;
					// InvariantCulture keeps '.' as the decimal separator whatever the machine
					// locale.
					float x = float.Parse(xString, System.Globalization.CultureInfo.InvariantCulture);
					float y = float.Parse(yString, System.Globalization.CultureInfo.InvariantCulture);
					
					pointArray.Add(new Vector2(x, y));
				}

				// Computed once, after all points are parsed; CreateReverseRoute copies it rather
				// than recomputing it.
				surfaceLength = CalculateRouteSectionLength();
			}
			
			/// <summary>
			/// Used only by CreateReverseRoute, which fills in the remaining fields itself.
			/// </summary>
			RouteSection(string name) {
				this.name = name;
			}
			
			public Vector2 startPoint {
				get {
					return pointArray[0];
				}
			}
			
			public Vector2 endPoint {
				get {
					return pointArray[pointArray.Count-1];
				}
			}
			
			/// <summary>
			/// Copies the point list before reversing it, so the original section keeps its order;
			/// the length is reused because the path is the same.
			/// </summary>
			public RouteSection CreateReverseRoute() {
				RouteSection newRouteSection = new RouteSection(name + "(reversed)");
				newRouteSection.startWaypointName = endWaypointName;
				newRouteSection.endWaypointName = startWaypointName;
				newRouteSection.pointArray = new List<Vector2>(pointArray);
				newRouteSection.pointArray.Reverse();
				newRouteSection.surfaceLength = surfaceLength;
				return newRouteSection;
			}

			/// <summary>
			/// Sums the surface distances between consecutive points; a single point gives 0.
			/// </summary>
			float CalculateRouteSectionLength() {
				float lineLength = 0;
				for (int pointIndex = 1; pointIndex < pointArray.Count; ++pointIndex) {
					Vector2 prevPoint = pointArray[pointIndex-1];
					Vector2 currPoint = pointArray[pointIndex];
					lineLength += GlobeMaths.SurfaceDistanceBetweenCoordinates(prevPoint, currPoint);
				}
				return lineLength;
			}
		}

		/// <summary>
		/// Falls back to a route holding just the start city's location, completed at endCity, when
		/// no section path exists.
		/// </summary>
		public InterCityRoute GenerateRouteBetweenCities( ICityInfo startCity, ICityInfo endCity ) {
			InterCityRoute route = GenerateExplicitlyDefinedRouteBetweenCities(startCity, endCity);
			if ( route == null ) {
				route = new InterCityRoute(startCity);
				route.AddRoutePoint(startCity.location);
				route.CompleteRoute(endCity);
			}
			return route;
		}

		/// <summary>
		/// Searches both directions and keeps the route with fewer points, preferring the forward
		/// route on a tie; e.g. 12 forward points against 9 reverse points returns the reverse
		/// route flipped. If both searches fail, the result is null.
		/// </summary>
		public InterCityRoute GenerateExplicitlyDefinedRouteBetweenCities(ICityInfo startCity, ICityInfo endCity, bool stopAtCities = true) {
            // Check routes going from the start city per usual
            InterCityRoute route = GenerateExplicitlyDefinedRouteBetweenCities_OneWay(startCity, endCity, stopAtCities);

            // Now check routes going into the start city, amd revese
            InterCityRoute reverseRoute = GenerateExplicitlyDefinedRouteBetweenCities_OneWay(endCity, startCity, stopAtCities);

            if (reverseRoute == null) {
                // No route going into the cty, use the first route found
                return route;
            } else if (route != null && route.routePoints.Count <= reverseRoute.routePoints.Count) {
                // Route found is shortest one, use it
                return route;
            } else {
                // Reverse route shortest, use it
                return reverseRoute.GetReversedRoute();
            }
		}

        /// <summary>
        /// Runs an A* search over waypoint names, then joins the point arrays of the sections along
        /// the path into an InterCityRoute. Returns null when either city is not a known waypoint
        /// or the search yields no path.
        /// </summary>
        InterCityRoute GenerateExplicitlyDefinedRouteBetweenCities_OneWay(ICityInfo startCity, ICityInfo endCity, bool stopAtCities = true)
        {
            List<string> waypointNameList = null;

            // If we have both cities...
            if (m_waypointLocations.ContainsKey(startCity.name) && m_waypointLocations.ContainsKey(endCity.name))
            {

                Utils.Algorithms.AStar<string>.LazyGraph lazyGraph = new Utils.Algorithms.AStar<string>.LazyGraph();

                string endCityName = endCity.name;
				Vector2 endCityLocation = endCity.location;
				// The estimate is the straight Vector2 distance from the current waypoint to the
				// end city's location; the target argument is ignored.
				lazyGraph.getLowestCostEstimateForMovementBetweenElementsFunc = delegate(string fromElement, string toElement) {
						Vector2 waypoint = m_waypointLocations[fromElement];
						return (waypoint - endCityLocation).magnitude;
				};
				
				// The real cost is the surface length of the first stored section between the two
				// waypoints.
				lazyGraph.getActualCostForMovementBetweenElementsFunc = (string fromWaypoint, string toWaypoint) =>
                {
                    RouteSection routeSection = GetRouteSectionBetweenWaypoints(fromWaypoint, toWaypoint);
                    return routeSection.surfaceLength;
                };

                lazyGraph.getElementsConnectedToElementFunc = (string fromWaypoint) =>
					{
						List<string> connectedWaypointNames = new List<string>();

						ReadOnlyCollection<RouteSection> outboundRouteSections = GetRouteSectionsFromWaypoint(fromWaypoint);
						if (outboundRouteSections != null)
						{
							foreach (var outboundSection in outboundRouteSections)
							{
								string nextWaypointName = outboundSection.endWaypointName;
								// Only non-city waypoints and the destination are followed, so a
								// route never passes through another city on its way.
								if ((nextWaypointName == endCityName) || !m_cities.ContainsKey(nextWaypointName))
									connectedWaypointNames.Add(outboundSection.endWaypointName);
							}
						}

						return connectedWaypointNames;
                    };
                
                Utils.Algorithms.AStar<string> childAStar = new Utils.Algorithms.AStar<string>(lazyGraph);
                
                waypointNameList = childAStar.Calculate(startCity.name, endCity.name);
            }

            // If we actually have a route
            if (waypointNameList != null)
            {
                InterCityRoute route = new InterCityRoute(startCity);
                // Starting at index 1 pairs each waypoint with its predecessor, so n names give
                // n-1 sections.
                for (int waypointIndex = 1, waypointCount = waypointNameList.Count; waypointIndex < waypointCount; ++waypointIndex)
                {
                    string prevWaypoint = waypointNameList[waypointIndex - 1];
                    string currWaypoint = waypointNameList[waypointIndex];

                    RouteSection routeSection = GetRouteSectionBetweenWaypoints(prevWaypoint, currWaypoint);
                    route.AddRouteSectionPoints(routeSection.name, routeSection.pointArray.ToArray());
                }

                route.CompleteRoute(endCity, false);

                return route;
            }
            else
            {
                return null;
            }
        }

		// Internal functions
		static bool SearchStackContainsWaypoint(string waypointName, List<WaypointSearchStackInfo> searchStack) {
			foreach (var stackInfo in searchStack) {
				if (stackInfo.waypointName == waypointName) {
					return true;
				}
			}

			return false;
		}
		
		void AddRouteSection(RouteSection currSection)
		{
			// Add to routes-from-waypoint-list
			string startWaypointName = currSection.startWaypointName;
			// Each addition builds a new ReadOnlyCollection with the section appended instead of
			// changing the stored one, so a collection handed out earlier keeps its old contents.
			if ( !m_routeSectionsByStartWaypoint.ContainsKey( startWaypointName )) {
				// New waypoint
				m_routeSectionsByStartWaypoint[startWaypointName] = new List<RouteSection>() { currSection }.AsReadOnly();
			}else {
				// Modify array to include route
                List<RouteSection> newSectionsAtStartWaypoint = new List<RouteSection>(m_routeSectionsByStartWaypoint[startWaypointName]);
				newSectionsAtStartWaypoint.Add(currSection);
				m_routeSectionsByStartWaypoint[startWaypointName] = newSectionsAtStartWaypoint.AsReadOnly();
			}
			
			// Add waypoints to lookup dictionary
			AddWaypoint( currSection.startWaypointName, currSection.startPoint );
			// Both ends are recorded, so a waypoint reached only as an end still gets a location;
			// when sections disagree on a waypoint's position, the last one loaded wins.
			AddWaypoint( currSection.endWaypointName, currSection.endPoint );
		}
		
		void AddWaypoint( string waypointName, Vector2 waypointPos ) {
			m_waypointLocations[waypointName] = waypointPos;
		}

		ReadOnlyCollection<RouteSection> GetRouteSectionsFromWaypoint(string waypoint)
		{
            ReadOnlyCollection<RouteSection> sections;
            // TryGetValue leaves sections null for an unknown waypoint; callers check for that.
            m_routeSectionsByStartWaypoint.TryGetValue(waypoint, out sections);
            return sections;
		}

        /// <summary>
        /// Returns the first section, in load order, from startWaypoint to endWaypoint, or null
        /// when there is none.
        /// </summary>
        RouteSection GetRouteSectionBetweenWaypoints(string startWaypoint, string endWaypoint)
        {
            var outboundRouteSections = GetRouteSectionsFromWaypoint(startWaypoint);
            if (outboundRouteSections != null)
            {
                foreach (var outboundSection in outboundRouteSections)
                {
                    if (outboundSection.endWaypointName == endWaypoint)
                    {
                        return outboundSection;
                    }
                }
            }

            return null;
        }
	}
    
}

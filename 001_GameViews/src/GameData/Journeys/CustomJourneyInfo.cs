/*
 * Describes a journey that follows an existing journey up to divertAtDistance, then leaves it
 * along a generated join route that ends either at the start of a diversion journey or directly at
 * a chosen city. Only names, distances and the join route are serialized; the base journey is
 * looked up by name in map data and then the custom registry each time it is read, and the
 * diversion route and target city are resolved back from their names on load. Distance queries
 * split the path into three stretches: whole initial routes up to distanceToJoinRoute, the join
 * route, then the diversion route. CreateDivertedJourney builds the object and registers it, and
 * most timetable, pricing and story properties forward to the base journey.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GameResources.MapData;
using Newtonsoft.Json;

namespace GameData.Journeys
{
    // subclass of JourneyInfo Base so we can hack in whatever we want
    // and keep the actual JourneyInfo class for the JSON files that define the netwerk
    [JsonObject( MemberSerialization.OptIn )]
    public class CustomJourneyInfo : JourneyInfoBase, ICustomJourneyInfo, IJourneyInfo
    {
        /// <summary>
        /// Static shortcuts; customJourneys is null when no GameData is active.
        /// </summary>
        private static IMapData mapData { get{ return GameResources.Static.mapData; } }
        private static IJourneyData journeyData{ get{ return Static.journeyData; } }
        private static ICustomJourneyInfosMutable customJourneys { get{ return journeyData != null ? journeyData.customJourneysMutable : null; } }



        // 1-based
        [JsonProperty] private uint _nameIndex = 1;

        // We need to be able to reconstruct from a JSON file, so we need to store enough information to do that
        // std JourneyInfo does provide normal and diversion routes, like we want, but those rely on the mapData to provide the city info
        [JsonProperty] private string              initialJourneyName;
        /// <summary>
        /// Distance along the initial journey at which the diversion leaves it.
        /// </summary>
        [JsonProperty] private float               divertAtDistance;
        /// <summary>
        /// Summed surface distance of the whole initial routes that end at or before
        /// divertAtDistance; the join route starts where they stop.
        /// </summary>
        [JsonProperty] private float               distanceToJoinRoute;
        /// <summary>
        /// How many of the initial journey's inter-city routes are kept whole, counted from the
        /// first.
        /// </summary>
        [JsonProperty] private int                 numInitialInterCityRoutesUsed;
        /// <summary>
        /// Generated by CreateConnectionRoute: it runs along the first unkept initial route up to
        /// the divert point, then finishes at the diversion's start city or at divertToCity.
        /// </summary>
        [JsonProperty] private InterCityRoute      joinRoute;

        //automatically calculatable based on the initial route and the divert at distance
        [JsonProperty] private string diversionRouteName { get { return diversionRoute != null ? diversionRoute.name : null; } set { diversionRoute = value != null ? mapData.journeys[value] : null; } }
        /// <summary>
        /// Stored as the city's name and looked up again in map data on load, so divertToCity must
        /// be set when this is written.
        /// </summary>
        [JsonProperty] private string divertToCityName { get { return divertToCity.name; } set { divertToCity = mapData.cities[value]; } }

        //not saved and then dynamically filled in upon inflation / creation
        IJourneyInfo diversionRoute;
        /// <summary>
        /// Not serialized itself; rebuilt through divertToCityName.
        /// </summary>
        ICityInfo  divertToCity;


        // for jsonness, we need the parameterless constructor to exist it seems
        public CustomJourneyInfo()
        {

        }

        /// <summary>
        /// Fields must be assigned before the two calculations, which read them; when divertToCity
        /// is null the diversion route supplies it, so the two cannot both be null.
        /// </summary>
        private CustomJourneyInfo( IJourneyInfo initialJourney, float divertAtDistance, IJourneyInfo diversionRoute, ICityInfo divertToCity )
        {
            if ( divertToCity == null ) // if the divertToCity isn't up to us, just let it be the destination of the diversionRoute
            {
                divertToCity = diversionRoute.destinationCity;
            }

            // The setter keeps only the journey's name and each later read looks it up again, so
            // the original journey must already be in map data or the custom registry.
            this.initialJourney = initialJourney;
            this.divertAtDistance = divertAtDistance;
            this.diversionRoute = diversionRoute;
            this.divertToCity = divertToCity;

            // Runs first because CreateConnectionRoute needs distanceToJoinRoute and
            // numInitialInterCityRoutesUsed.
            this.CalculateInitialRouteProperties();
            this.CreateConnectionRoute();
        }

        // This is now independent from JourneyInfo, and must register itself with the static singleton
        public static IJourneyInfo CreateDivertedJourney( IJourneyInfo   originalJourney, 
                                                                                ICityInfo      city, 
                                                                                        float          divertAtDistance,
                                                                                        IJourneyInfo   divertRoute )
        {
            // Argument order differs from the parameters: city becomes divertToCity and
            // divertRoute the diversion route.
            CustomJourneyInfo retVal = new CustomJourneyInfo(
                        originalJourney,
                        divertAtDistance,
                        divertRoute,
                        city );

            // Registering may raise nameIndex until the name is unused, so name is settled only
            // after this call.
            customJourneys.AddCustomJourney( retVal );

            return retVal;
        }

        // 1-based
        public string name
        {
            get
            {
                // With start city A and target B this is Custom A diverted to B; a nameIndex of 2
                // or more appends it in brackets, e.g. (2), while 1 appends nothing.
                string nameSansIndex = "Custom " + initialJourney.startCity.name + " diverted to " + divertToCity.name;
                return nameSansIndex + (nameIndex > 1 ? "(" + nameIndex + ")" : "");
            }
        }
        public uint   nameIndex
        {
            get { return _nameIndex; }
            set { this._nameIndex = value; }
        }
        public string routeName
        {
            get{ return this.initialJourney.routeName; }
        }
        public string displayName
        {
            // Unlike name, this leaves out nameIndex, so two registered custom journeys can share
            // a display name.
            get { return this.initialJourney.startCity.displayName + " to " + divertToCity.displayName; }
        }


        public override ICityInfo startCity
        {
            get{ return initialJourney.startCity; }
        }
        /// <summary>
        /// The journey ends at divertToCity, which is the diversion route's destination unless a
        /// city was given.
        /// </summary>
        public override ICityInfo destinationCity
        {
            get { return divertToCity; }
        }
        public ReadOnlyCollection<IViaCityInfo> viaCities
        {
            get { return initialJourney.viaCities; }
        }
        /// <summary>
        /// Lists the start city of each kept route, then the join route's start city, then the
        /// diversion route's cities or just divertToCity. For routes A-B, B-C, C-D diverted partway
        /// along B-C this gives A, B and then the diversion's cities.
        /// </summary>
        public ReadOnlyCollection<ICityInfo> citiesOnJourney
        {
            get
            {
                var origRoutes = initialJourney.interCityRoutes;
                var retVal = new List<ICityInfo>();

                for ( int i = 0; i < numInitialInterCityRoutesUsed; ++i )
                {
                    retVal.Add( origRoutes[i].startCity );
                }

                retVal.Add( joinRoute.startCity );

                if ( diversionRoute != null )
                    retVal.AddRange( diversionRoute.citiesOnJourney );
                else
                    retVal.Add( divertToCity );

                return retVal.AsReadOnly();
            }
        }
        public string timetableVariable
        {
            get{ return initialJourney.timetableVariable; }
        }
        public IJourneyExtraInfo info
        {
            get { return initialJourney.info; }
        }

        /// <summary>
        /// Kept distance plus join route plus any diversion route, never less than
        /// divertAtDistance.
        /// </summary>
        public float surfaceDistance
        {
            get 
            {
                float divertToCityDist  = joinRoute.surfaceDistance;
                float diversionDist     = diversionRoute != null ? diversionRoute.surfaceDistance : 0f; // may not have diversion to ciy

                return UnityEngine.Mathf.Max( distanceToJoinRoute + divertToCityDist + diversionDist, divertAtDistance );
            }
        }
        /// <summary>
        /// Picks the stretch containing the distance and asks that route, passing the distance
        /// minus the length of the stretches before it.
        /// </summary>
        public UnityEngine.Vector2 GetCoordinatesAtDistance(float distance)
        {
            if ( distance <= distanceToJoinRoute )
            {
                return initialJourney.GetCoordinatesAtDistance( distance );
            }

            float distanceOnJoinRoute = distance - distanceToJoinRoute;
            float surfaceDistJoinRoute = joinRoute.surfaceDistance;
            if ( distanceOnJoinRoute <= surfaceDistJoinRoute )
            {
                return joinRoute.GetCoordinatesAtDistance( distanceOnJoinRoute );
            }

            // If there is no diversionRoute, this will be the destination city.
            if ( diversionRoute != null )
            {
                float distanceOnDiversionRoute = distanceOnJoinRoute - surfaceDistJoinRoute;
                return diversionRoute.GetCoordinatesAtDistance( distanceOnDiversionRoute );
            }

            // Reached only past the join route with no diversion route.
            return destinationCity.location;
        }

        /// <summary>
        /// Returns the offset of the city along this journey, or float.MaxValue when it is not on
        /// it. The initial journey's answer is kept only when it is at or before the join; the join
        /// route's end city sits exactly at distanceToDiversionRoute; anything else is measured
        /// within the diversion route and shifted by that same amount.
        /// </summary>
        public float DistanceRequiredToHit( ICityInfo city )
        {
            float distOfInitial = initialJourney.DistanceRequiredToHit( city );

            // if this only return values before the join, it's already good to go
            if ( distOfInitial <= distanceToJoinRoute )
            {
                return distOfInitial;
            }

            // if it returns on the join route, the dist is distanceToJoin + dist of joinRoute to it
            if ( joinRoute.endCity == city )
            {
                return this.distanceToDiversionRoute;
            }

            if ( diversionRoute != null )
            {
                return ( this.distanceToDiversionRoute + diversionRoute.DistanceRequiredToHit( city ) );
            }

            // else it doesn't hit the city indended
            return float.MaxValue;
        }

        /// <summary>
        /// Same three stretches as GetCoordinatesAtDistance; with no diversion route, any distance
        /// past the kept routes uses the join route's heading.
        /// </summary>
        public float HeadingDirectionAtDistance(float distanceCovered)
        {
            if (distanceCovered <= distanceToJoinRoute)
            {
                return initialJourney.HeadingDirectionAtDistance(distanceCovered);
            }
            // if they are on the join route & NO divert route
            if (distanceCovered <= distanceToDiversionRoute || diversionRoute == null)
            {
                return joinRoute.HeadingDirectionAtDistance(distanceCovered - distanceToJoinRoute);
            }
            else
            {
                return diversionRoute.HeadingDirectionAtDistance(distanceCovered - distanceToDiversionRoute);
            }
        }

        /// <summary>
        /// Kept initial routes, then the join route, then every route of the diversion journey;
        /// journeyPoints is built from this order.
        /// </summary>
        public ReadOnlyCollection<InterCityRoute> interCityRoutes
        {
            get
            {
                // The scenario for this is that we're diverting off a line, on the way to a new destination.
                var origRoutes = initialJourney.interCityRoutes;
                var retVal = new List<InterCityRoute>();

                for ( int i = 0; i < numInitialInterCityRoutesUsed; ++i )
                {
                    retVal.Add( origRoutes[ i ] );
                }

                retVal.Add( joinRoute );

                if ( diversionRoute != null )
                    retVal.AddRange( diversionRoute.interCityRoutes );

                return retVal.AsReadOnly();
            }
        }

        public IEnumerable<RouteSectionData> routeSectionDatas
        {
            get
            {
                return null;
            }
        }

        public Utils.Time TimeOfContentOnDay(int dayNumber)
        {
            return initialJourney.TimeOfContentOnDay(dayNumber);
        }

        public ICityInfo CityToHitOnDay(int dayNumber)
        {
            return initialJourney.CityToHitOnDay(dayNumber);
        }

        /// <summary>
        /// Answers from the initial journey's timetable rather than the diverted path.
        /// </summary>
        public Utils.Time TimeToHitCityFromJourneyStart(ICityInfo city)
        {
            return initialJourney.TimeToHitCityFromJourneyStart(city);
        }

        public bool unspecificallyNamed
        {
            get { return initialJourney.unspecificallyNamed; }
        }

        public bool notClued
        {
            get { return initialJourney.notClued; }
        }

        public int numCompletionsNeededToUnlock
        {
            get { return initialJourney.numCompletionsNeededToUnlock; }
        }

        public bool existsInPlaythrough
        {
            get { return initialJourney.existsInPlaythrough; }
        }

        public string unlockVariable
        {
            get { return initialJourney.unlockVariable; }
        }

        public string lockVariable
        {
            get { return initialJourney.lockVariable; }
        }

        public string listedInTimetableVariable
        {
            get { return initialJourney.listedInTimetableVariable; }
        }

        public string bribeFreeVariable
        {
            get { return initialJourney.bribeFreeVariable; }
        }

        public string makeFreeVariable
        {
            get { return initialJourney.makeFreeVariable; }
        }

        public string storyKnot
        {
            get { return initialJourney.storyKnot; }
        }

        public string departKnot
        {
            get { return initialJourney.departKnot; }
        }

        public bool providesNewspaper
        {
            get { return initialJourney.providesNewspaper; }
        }

        public int speed
        {
            get { return initialJourney.speed; }
        }

        public bool isFast
        {
            get { return initialJourney.isFast; }
        }

        public bool isSlow
        {
            get { return initialJourney.isSlow; }
        }

        public bool hasLimitedLuggage
        {
            get { return initialJourney.hasLimitedLuggage; }
        }

        public bool isRoughGoing
        {
            get { return initialJourney.isRoughGoing; }
        }

        public bool isCustom
        {
            get { return true; }
        }

        public MoneyValue pricePerDay
        {
            get { return initialJourney.pricePerDay; }
        }

        public bool isCheap
        {
            get { return initialJourney.isCheap; }
        }

        public bool isExpensive
        {
            get { return initialJourney.isExpensive; }
        }

        public string SubstituteWord(string substitutedWord)
        {
            return initialJourney.SubstituteWord( substitutedWord );
        }

        /// <summary>
        /// Concatenates the route points of each route from interCityRoutes in order.
        /// </summary>
        public System.Collections.Generic.IList<UnityEngine.Vector2> journeyPoints
        {
            get
            {
                var retVal = new List<UnityEngine.Vector2>();

                foreach ( var route in this.interCityRoutes )
                {
                    retVal.AddRange( route.routePoints );
                }

                return retVal;
            }
        }

		public IJourneyInfo CreateDivertedJourneyTo(ICityInfo city, float divertAtDistance, IJourneyInfo divertRoute )
		{
		    return null;
		}

        #region Private

        /// <summary>
        /// Adds whole initial routes while the running total stays at or below divertAtDistance.
        /// With route lengths 100, 150 and 200 and a divert distance of 180, the first route fits
        /// (100) and the second would reach 250, so distanceToJoinRoute is 100 and one route is
        /// kept. A divert distance at or beyond the total keeps all routes.
        /// </summary>
        private void CalculateInitialRouteProperties()
        {
            var origRoutes = initialJourney.interCityRoutes;
            int numOrigRoutes = origRoutes.Count;

            // Find how far to the join point.
            //
            distanceToJoinRoute = 0f;
            numInitialInterCityRoutesUsed = 0;

            for ( int i = 0; i < numOrigRoutes; ++i )
            {
                InterCityRoute currOrigRoute = origRoutes[i];

                float distBeyondAddingCurrOrigRoute = distanceToJoinRoute + currOrigRoute.surfaceDistance;

                if ( distBeyondAddingCurrOrigRoute > divertAtDistance )
                {
                    // Parse no more.
                    break;
                }

                distanceToJoinRoute             = distBeyondAddingCurrOrigRoute;
                numInitialInterCityRoutesUsed   = i + 1;
            }
        }

        // The governing idea for creating the joinRoute.
        //                           
        //                                        B ( join point )
        //                                        * **
        //                       B                ***  *    
        //                       * **             *** ***
        //        A              ***  *     ==>    ***   *
        //        * **            **  *                 * *  
        //        ***  *           *  *                 **   D 
        //        * ** **C       C***  D ( diversion )  *   **
        //        **  * **D         *                   *    *
        //         *  * *           *                   *     *
        //         *  **            *                   *     *
        //         ***              *                   *      * E 
        //         *  *             * ( initial          *     *
        //         * *  ( new       *   destination )    *     *
        //         *  *   destiny?) *                    *     *
        //         **             *                    *     **
        //          *             *                     *      *
        //
        void CreateConnectionRoute()
        {
            // Builds the join route from the start of the first unkept route. Continuing the
            // earlier numbers, the scan goes 80 units into the 150-long second route, adding its
            // points until it reaches the section that passes 80.
            var origRoutes = initialJourney.interCityRoutes;

            // Determine the points to be in our new route.
            //
            float distScannedThroughOrigRoute = divertAtDistance - distanceToJoinRoute;
            // Past the last route there's nothing to cut, so the join route then starts at the
            // initial journey's destination.
            InterCityRoute currOrigRoute = numInitialInterCityRoutesUsed < origRoutes.Count ? origRoutes[numInitialInterCityRoutesUsed] : null;

            // With no route to cut, the loop below is skipped and the join route holds only that
            // city's location before it is completed.
            ICityInfo      cityAtStartOfOrigRoute = (currOrigRoute != null) ? currOrigRoute.startCity : initialJourney.destinationCity;
            joinRoute = new InterCityRoute( cityAtStartOfOrigRoute );

            var origRoutePoints = (currOrigRoute != null) ? currOrigRoute.routePoints : null;
            UnityEngine.Vector2 currPoint = (origRoutePoints != null) ? origRoutePoints[0] : cityAtStartOfOrigRoute.location;
            joinRoute.AddRoutePoint( currPoint );

            float distTillEndOfCurrOrigRouteSection = 0f;
            for ( int i = 1; origRoutePoints != null && i < origRoutePoints.Count; ++i )
            {
                UnityEngine.Vector2 nextPoint       = origRoutePoints[i];

                float dist = GlobeMaths.SurfaceDistanceBetweenCoordinates( currPoint, nextPoint );

                float distTillEndOfNextOrigSection  = distTillEndOfCurrOrigRouteSection + dist;

                // The section crossing the divert point is cut: ConvertBetweenRanges turns the
                // position into a fraction, e.g. 80 within a section from 60 to 100 gives 0.5, and
                // the interpolated point ends the scan.
                if ( distTillEndOfNextOrigSection >= distScannedThroughOrigRoute )
                {
                    // This place.
                    float distScannedThroughNextOrigSection = Utils.Maths.ConvertBetweenRanges( 
                                                                                        distScannedThroughOrigRoute,
                                                                                        distTillEndOfCurrOrigRouteSection,
                                                                                        distTillEndOfNextOrigSection,
                                                                                        0f, 
                                                                                        1f);

                    UnityEngine.Vector2 nextWaypoint = GlobeMaths.LerpCoordinates(  currPoint, nextPoint, distScannedThroughNextOrigSection );
                    joinRoute.AddRoutePoint( nextWaypoint );
                    break;
                }
                else
                {
                    // Points wholly before the divert point are copied as they are; if the points
                    // run out first, the whole route is copied.
                    joinRoute.AddRoutePoint( nextPoint );

                    distTillEndOfCurrOrigRouteSection = distTillEndOfNextOrigSection;
                    currPoint = nextPoint;
                }
            }

            // The join ends where the diversion route begins, or at divertToCity when there is no
            // diversion route.
            ICityInfo cityAtEndOfOrigRouteSection = (diversionRoute != null) ? diversionRoute.startCity : divertToCity;
            joinRoute.CompleteRoute( cityAtEndOfOrigRouteSection, hitCityAtEndOfRoute:true);
        }

        /// <summary>
        /// Offset at which the diversion route starts: kept distance plus the join route's length.
        /// </summary>
        private float distanceToDiversionRoute
        {
            get
            {
                return (distanceToJoinRoute + joinRoute.surfaceDistance);
            }
        }

        /// <summary>
        /// Looks the journey up by name each time, first in map data, then among custom journeys;
        /// with no stored name it returns null.
        /// </summary>
        private IJourneyInfo initialJourney
        {
            get
            {
                if ( initialJourneyName != null )
                {
                    IJourneyInfo journey = mapData.journeys.GetOrDefault( initialJourneyName );
                    if ( journey == null )
                    {
                        journey = customJourneys.GetJourneyWithName( initialJourneyName );
                    }
                    return journey;
                }
                return null;
            }
            set
            {
                initialJourneyName = ( value != null ) ? value.name : null;
            }
        }



        bool IJourneyInfo.crossesDateLine
        {
            get { return this.crossesDateLine; }
        }
        #endregion
    }
}

/*
 * Spawns GlobeIncidentView labels over the globe on a countdown timer and removes them once they
 * report finished. Update acts only after day 1 of the game clock. It keeps a timer running while
 * the user is logged in and incidents are enabled. Each expiry picks an incident, instantiates a
 * view for it and restarts the timer with a fresh interval. Incidents come from the shuffled
 * remote list or, in breadcrumb-trail mode, from the selected ghost's or local player's history,
 * stepped through with a persistent index. Candidates too close to current labels, the local
 * player or its destination cities are rejected.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

using Game;
using Game.Player;
using GameData;
using GameData.Multiplayer;
using GameResources;
using GameResources.MapData;
using static Utils;

using Time = Utils.Time;
using Random = Utils.Random;

namespace GameViews.Globe.Impl
{
    /// A behaviour that spawns multiplayer incidents at random intervals.
    public class IncidentDisplayTrigger : MonoBehaviour
    {
        /// <summary>
        /// Parent for spawned labels; each keeps its prefab local transform under it.
        /// </summary>
        public GameObject uiCanvas;
        public Transform earthTransform;
        /// <summary>
        /// Template cloned once per shown incident.
        /// </summary>
        public GlobeIncidentView incidentViewPrefab;

        /// <summary>
        /// When set, the breadcrumb trail walks the local player's own incident history even if a
        /// ghost is selected.
        /// </summary>
        public bool showLocalPlayerIncidentBreadcrumbTrail = false;
        
        private bool showIncidentBreadcrumbTrail
        {
            get
            {
                return showLocalPlayerIncidentBreadcrumbTrail || (selectedGhost != null);
            }
        }

        /// <summary>
        /// Chance that the next interval is drawn from the short burst range rather than the long
        /// range.
        /// </summary>
        const float kProbabilityOfContinuingBurst = 0.55f;
		
		// (Note that the same time intervals are used whether or not the user is logged in :) )
		static readonly IList<Time> kBurstIntervalRange = new List<Time> { Time.ForMilliseconds(250), Time.ForSeconds(1) }.AsReadOnly();
		/// <summary>
		/// Each range is [min, max]; an interval is a Time.Lerp between them by a random factor.
		/// </summary>
		static readonly IList<Time> kLongIntervalRange = new List<Time> { Time.ForSeconds(3), Time.ForSeconds(7) }.AsReadOnly();

        /// <summary>
        /// In breadcrumb mode, the delay between trail steps while the index is still inside the
        /// trail.
        /// </summary>
        static readonly Time kBreadcrumbTrailBurstRate = Time.ForMilliseconds(250);
        /// <summary>
        /// In breadcrumb mode, the pause once the index has run past the end of the trail, before
        /// the next pick wraps.
        /// </summary>
        static readonly Time kBreadcrumbTrailLongInterval = Time.ForSeconds(7);
		
		/// <summary>
		/// Labels spawned and not yet destroyed; their positions are also avoided when choosing the
		/// next incident.
		/// </summary>
		private IList<GlobeIncidentView> _currentIncidentViews = new List<GlobeIncidentView>();

		private bool _showIncidents = true;

        public bool showIncidents
        {
            get { return _showIncidents; }
            set { _showIncidents = value; }
        }

        private void Awake()
        {
        }

        void Update()
        {
            // There are no incidents without a clock or on the first day; the timer is cleared so
            // it starts fresh afterwards.
            if ((clock != null) && (clock.currentTime.days > 1))
            {
                //  ...set incident timer for any new players.
                if (multiplayerData.isLoggedIn && !isTimerRunning)
                {
                    // Starts only when no countdown is running, so a running countdown is not
                    // reset every frame.
                    StartTimer();
                }
                else if (!multiplayerData.isLoggedIn)
                {
                    ClearTimer();
                }

                // Update the timer...

                if (showIncidents)
                {
                    var timerExpired = UpdateTimer(Time.deltaTime);
                    if (timerExpired)
                    {
                        // If no acceptable incident is found, this expiry shows nothing, but the
                        // timer is still restarted.
                        ShowIncident();
                        //  ...re-start the incident timer...
                        StartTimer();
                    }
                }
                else
                {
                    // Disabling incidents drops the countdown; once they are re-enabled, a new
                    // interval starts on the next frame.
                    ClearTimer();
                }

                // Finished labels are removed even while incidents are disabled.
                UpdateCurrentIncidentViews();
            }
            else
            {
                ClearTimer();
            }
        }

        Time _incidentTimer;
        /// <summary>
        /// A null _incidentTimer means no countdown is running.
        /// </summary>
        bool isTimerRunning { get { return !object.Equals(_incidentTimer, null); } }

        void ClearTimer()
        {
            _incidentTimer = null;
        }

        void StartTimer()
        {
            _incidentTimer = timeUntilNextIncident;
        }

        // Returns whether or not the time has expired
        bool UpdateTimer(Time deltaTime)
        {
            if (_incidentTimer != null)
            {
                // Clamped at zero so an overshoot still counts as expiry. For example, 0.3 s left
                // and a 0.5 s frame give Max(-0.2, 0) = 0.
                _incidentTimer = Time.Max(_incidentTimer - deltaTime, Time.zero);
                if (_incidentTimer == Time.zero)
                {
                    // Expiry stops the timer; the caller must call StartTimer for another
                    // interval.
                    _incidentTimer = null;
                    return true;
                }
            }

            return false;
        }
		
		private void ShowIncident()
		{
			// Choose incident...
			IIncident incident = incidentToDisplay;
			
			if (incident != null)
			{
                // Add view...
				GlobeIncidentView globeIncident = Instantiate(incidentViewPrefab);
				// View fields are assigned right after Instantiate. Unity calls the view's Start
				// later, before its first Update, so Start already sees incident and
				// earthTransform.
				globeIncident.transform.SetParentKeepingLocalTransform(uiCanvas.transform);
				
				globeIncident.earthTransform = earthTransform;
				globeIncident.incident = incident;
				
				// Tracked so later picks avoid it and so it is destroyed when finished.
				_currentIncidentViews.Add(globeIncident);
			}
		}

        IList<IIncident> breadcrumbTrailIncidents
        {
            get
            {
                IList<IIncident> incidents;

                {
                    // A selected ghost's trail is used unless the local-player flag overrides it.
                    if ((selectedGhost != null) && !showLocalPlayerIncidentBreadcrumbTrail)
                    {
                        incidents = selectedGhost.incidents;
                    }
                    else
                    {
                        incidents = currentPlaythroughIncidents;
                    }
                }
                
                return incidents;
            }
        }
		
        // Choose a time interval...
		private Time timeUntilNextIncident
		{
			get
			{
				Time time;

                // If the path history of a particular ghost is selected, sample
                // from the path history in a quick, burst. Eventually, the
                // long-interval update will take over.
                if (showIncidentBreadcrumbTrail)
                {
                    // This runs after ShowIncident has advanced the index. Steps come every 250 ms
                    // through the trail, then one 7 s pause once the index passes the end; the
                    // next pick then wraps back to the start.
                    if(_currIncidentBreadcrumbTrailShowIndex < breadcrumbTrailIncidents.Count)
                    {
                        time = kBreadcrumbTrailBurstRate;
                    }
                    else
                    {
                        time = kBreadcrumbTrailLongInterval;
                    }
                }
                else if (Random.RandomFloat() < kProbabilityOfContinuingBurst)
                {
                    // For example, a random factor of 0.5 gives 625 ms, halfway between 250 ms and
                    // 1 s.
                    time = Time.Lerp(kBurstIntervalRange[0], kBurstIntervalRange[1], Random.RandomFloat());
                }
                else
                {
                    time = Time.Lerp(kLongIntervalRange[0], kLongIntervalRange[1], Random.RandomFloat());
                }
				
				return time;
			}
		}
		
		private IEnumerable<Vector2> coordinatesToAvoidForIncidents
		{
			get
			{
				// Points no new label may sit near: existing labels, the local player and each of
				// its available destination cities.
				IList<Vector2> coordsToAvoid = new List<Vector2>();
				
				foreach (GlobeIncidentView currentIncidentView in _currentIncidentViews)
				{
					coordsToAvoid.Add(currentIncidentView.incident.coordinates);
				}
				
				IPlayer localPlayer = GameData.Static.player;
				if (localPlayer != null)
				{
					coordsToAvoid.Add(localPlayer.coordinates);
					foreach (ICityInfo destinationCity in localPlayer.availableDestinationCities)
					{
						coordsToAvoid.Add(destinationCity.location);
					}
				}
				
				return coordsToAvoid;
			}
		}

        /// <summary>
        /// Persistent position in the breadcrumb trail. It moves forward a random step per pick and
        /// wraps modulo the trail length.
        /// </summary>
        int _currIncidentBreadcrumbTrailShowIndex;

		private IIncident incidentToDisplay
		{
			get
			{
				IEnumerable<Vector2> coordsToAvoid = coordinatesToAvoidForIncidents;
				// Squared so it can be compared with sqrMagnitude: a candidate closer than 0.02
				// coordinate units to any avoided point is rejected.
				float minDistBetweenIncidents = Maths.Square(0.02f);
                IList<IIncident> remoteIncidents = multiplayerData.remoteIncidents;
                // Shuffled in place on every pick, so the first five entries tried are a random
                // sample.
                remoteIncidents.Shuffle();

			    IIncident incidentToShow = null;

                const int numIncidentPrioritiesToCheck = 5;

                // Iterate through a few priority levels of incidents. The number
                // of priority levels checked before finding an acceptable incident
                // determines how varied the incidents shown are.
                for (int i = numIncidentPrioritiesToCheck; (incidentToShow == null) && (i > 0); i--)
                {
				    IIncident candidateIncident = null;

                    // Pass number 0 to 4. The loop stops at the first accepted candidate, so at
                    // most five candidates are tried.
                    int incidentIndexForPriority = numIncidentPrioritiesToCheck - i;

                    if(showIncidentBreadcrumbTrail)
                    {
                        var incidents = breadcrumbTrailIncidents;
                        // The pass number is also capped by the trail length, so a three-entry
                        // trail gets at most three passes.
                        if((incidents != null) && (incidentIndexForPriority < incidents.Count))
                        {
                            if(incidents.Count > 0)
                            {
                                // Wrap around index value to loop through the incidents repeatedly
                                if (_currIncidentBreadcrumbTrailShowIndex >= incidents.Count)
                                {
                                    if (incidentIndexForPriority == 0)
                                    {
                                        // Only the first pass wraps the index. For example, index
                                        // 14 in a 12-entry trail becomes 2, keeping the overshoot
                                        // so successive loops visit different entries.
                                        _currIncidentBreadcrumbTrailShowIndex = _currIncidentBreadcrumbTrailShowIndex % incidents.Count;
                                    }
                                    else
                                    {
                                        // Don't spam the same incidents from the end of the list
                                        // too much. Only dip into the other priority lists if we 
                                        // reach the end of the incident list.
                                        break;
                                    }
                                }

                                candidateIncident = incidents[_currIncidentBreadcrumbTrailShowIndex];
                                // Advanced even if this candidate is rejected below, so a
                                // too-close entry is skipped rather than retried.
                                _currIncidentBreadcrumbTrailShowIndex += Random.RandomInt(5, 10);
                            }
                        }
                    }
                    else if (incidentIndexForPriority < remoteIncidents.Count)
                    {
                        // Remote incidents use the pass number directly as an index into the
                        // shuffled list.
                        candidateIncident = remoteIncidents[incidentIndexForPriority];
                    }

                    if (candidateIncident != null)
                    {
                        Vector2 candidateCoords = candidateIncident.coordinates;

                        bool acceptableCandidate = true;
                        
                        // Don't show an incident if it's too close to another incident...
                        foreach (var coord in coordsToAvoid)
                        {
                            float square_distance = (coord - candidateCoords).sqrMagnitude;
                            if (square_distance < minDistBetweenIncidents)
                            {
                                acceptableCandidate = false;
                                break;
                            }
                        }
                        
                        if (acceptableCandidate)
                        {
                            incidentToShow = candidateIncident;
                        }
                    }
                }
				
				return incidentToShow;
            }
        }

        IList<GameData.Multiplayer.IIncident> currentPlaythroughIncidents
        {
            get
            {
                return player.historyOfIncidents;
            }
        }

        private void UpdateCurrentIncidentViews()
        {
            // Finished views are collected first and removed afterwards, because removing from
            // _currentIncidentViews inside its own foreach would break the enumeration.
            IList<GlobeIncidentView> incidentViewsToDelete = new List<GlobeIncidentView>();
            foreach (GlobeIncidentView currentIncidentView in _currentIncidentViews)
            {
                if (currentIncidentView.isFinished)
                {
                    incidentViewsToDelete.Add(currentIncidentView);
                }
            }

            foreach (GlobeIncidentView incidentViewToDelete in incidentViewsToDelete)
            {
                // Destroys the label's GameObject as well as dropping the reference.
                Destroy(incidentViewToDelete.gameObject);
                _currentIncidentViews.Remove(incidentViewToDelete);
            }
        }
		
		private static IMultiplayerData multiplayerData
        {
            get
            {
                return GameData.Static.multiplayerData;
            }
        }

        private static IPlayer player
        {
            get
            {
                return GameData.Static.player;
            }
        }

        private static IClock clock
        {
            get
            {
                return GameData.Static.clock;
            }
        }

        private static IGame game
        {
            get
            {
                return GameData.Static.game;
            }
        }

        private static GlobeController globeController
        {
            get
            {
                return (game != null) ? game.globeController : null;
            }
        }

        private static GameData.Multiplayer.Ghost selectedGhost
        {
            get
            {
                // Null when there is no game or globe controller, which turns off ghost-driven
                // breadcrumb mode.
                return (globeController != null) ? globeController.selectedGhost : null;
            }
        }
    }
}

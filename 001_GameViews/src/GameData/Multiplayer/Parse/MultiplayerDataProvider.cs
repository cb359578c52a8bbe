/*
 * Loads the multiplayer feed from Parse cloud functions and turns the returned ParseObjects into
 * incidents and Ghosts through chains of task continuations. A refresh first converts the feed's
 * incidents. It then converts its playthroughs, registering any custom journeys they use on the
 * main thread. Next it fetches each ghost's own incidents one after another and drops ghosts whose
 * incidents failed to load. Finally it delivers both lists on the main thread. isRefreshing is
 * raised for the whole refresh and lowered on completion or failure, and single ghosts and their
 * incidents can also be fetched on their own.
 */
using System.Linq;
using System.Collections.Generic;
using Parse;
using GameData.Journeys;
using GameResources.MapData;
using static Utils;
using static System.Threading.Tasks.TaskExtensions;
using U3D.Threading.Tasks;
using System;

namespace GameData.Multiplayer.Parse
{
    /*
     * An MultiplayerDataProvider encapsulates Parse functionality from a multiplayer client 
    */
    public class MultiplayerDataProvider
    {
        #region Internal Vars

        /// <summary>
        /// Backing field of isRefreshing; written from task continuations as well as from the
        /// caller's thread.
        /// </summary>
        bool _isRefreshing;

        #endregion

        #region Constructors

        public MultiplayerDataProvider()
        {

        }

        #endregion

        #region Properties

        #endregion

        #region Types

        #endregion

        #region Public Methods

        /// <summary>
        /// True from the start of AsyncFetchPlaythroughsAndIncidents until it delivers or gives up;
        /// only this class can set it.
        /// </summary>
        public bool isRefreshing
        {
            get
            {
                return _isRefreshing;
            }

            private set
            {
                _isRefreshing = value;
            }
        }

        /// <summary>
        /// Fetches one feed of incidents and playthroughs through the "refreshFeed" cloud function
        /// and hands both lists to resultHandler together, on the main thread. A failed call or an
        /// exception clears isRefreshing without invoking resultHandler, so a later refresh can
        /// run.
        /// </summary>
        public void AsyncFetchPlaythroughsAndIncidents(
            int playthroughCount,
            int incidentCount,
            Action<IList<Ghost>, IList<IIncident>> resultHandler)
        {
            isRefreshing = true;

            Log("MultiplayerDataProvider: Begin Refresh");

            //This whole method is gnarly because we need to do some monkey business to ensure
            //that custom journeys for any playthroughs the method returns are added to the journey manager.
            //Adding a custom journey to the journey manager  has to be done in the main thread, but we don't want to block 
            //the main thread waiting for the playthrough and incident data to fetch.

            var currentTime = gameData.clock.currentTime;
            // Clock time is sent as whole minutes, with the fraction truncated.
            int clockTime = (int)currentTime.minutes;

            var random = Static.random;
            // The current seed index travels as "gameSeed" in the request, together with the save
            // version range.
            int seed = random.seedIndex;

            var cloudDict = new Dictionary<string, object>()
            {
                { "incidentLimit", incidentCount },
                { "playthroughLimit", playthroughCount },
                { "clockTime", clockTime },
                { "minVersion", Constants.kParseMinimumSaveVersionToGetFromServer },
                { "maxVersion", Constants.kParseCurrentSaveVersion },
                { "gameSeed", seed }
            };

            ParseCloud.CallFunctionAsync<IDictionary<string, object>>("refreshFeed", cloudDict).ContinueWith((System.Threading.Tasks.Task<IDictionary<string,object>> parseResponse) =>
                {
                    try
                    {
                        // IsFaulted is checked first, because reading Result on a faulted task
                        // throws.
                        if (parseResponse.IsFaulted || parseResponse.Result == null)
                        {
                            ParseHelpers.LogParseResponseErrors(parseResponse);
                            Log(LogType.Warning, "Parse: RefreshFeed failed.");
                            isRefreshing = false;
                            return;
                        }
                        
                        var results = parseResponse.Result;
                        // Each list gets a completion source, so the final step can wait on both
                        // without blocking a thread.
                        var incidentResultSource = new TaskCompletionSource<IList<IIncident>>();
                        // A missing "incidents" key, or a value that is not a list, throws here
                        // and lands in the catch below.
                        AsyncIncidentArrayFromParseObjects(ToParseObjectList(results["incidents"]), incidentReadResults =>
                            {
                                Log("ParseMultiplayerDataProvider: Loaded " + incidentReadResults.Count + " incident(s)");
                                incidentResultSource.SetResult(incidentReadResults);
                            });

                        var playthroughResultSource = new TaskCompletionSource<IList<Ghost>>();
                        // Playthrough conversion starts only once incident conversion has
                        // finished, so the two never run at the same time.
                        incidentResultSource.Task.ContinueWith(task =>
                            {
                                AsyncGhostArrayFromPlaythroughParseObjects(ToParseObjectList(results["playthroughs"]), playthroughReadResults =>
                                    {
                                        Log("ParseMultiplayerDataProvider: Loaded " + playthroughReadResults.Count + " playthrough(s)");
                                        // Per-ghost incidents are fetched only after every ghost
                                        // has been built; a failed fetch leaves that ghost's
                                        // incidents null.
                                        AsyncLoadIncidentsForGhosts(playthroughReadResults, () =>
                                            {
                                                // Ghosts whose incidents could not be loaded are
                                                // dropped here, so the handler only receives ghosts
                                                // that have incident lists.
                                                var readyReadResults = playthroughReadResults.Where(ghost => ghost.incidents != null).ToList();
                                                if (readyReadResults.Count < playthroughReadResults.Count)
                                                {
                                                    Log(Utils.LogType.Warning, "Parse: Some ghosts were filtered from the feed as there were errors retrieving the incidents.");
                                                }
                                                playthroughResultSource.SetResult(readyReadResults);
                                            });
                                    });
                            });
                        
                        // Both sources are set on the success path, so this runs once both lists
                        // are ready, on the main thread, where the listeners of the feed live.
                        Task.WhenAll(new Task[] { incidentResultSource.Task, playthroughResultSource.Task }).ContinueInMainThreadWith(task =>
                            {
                                var incidentResults = incidentResultSource.Task.Result;
                                var playthroughResults = playthroughResultSource.Task.Result;
                                resultHandler.Invoke(playthroughResults.AsReadOnly(), incidentResults.AsReadOnly());
                                Log("MultiplayerDataProvider: End Refresh");
                                isRefreshing = false;

                            });

                    }
                    catch (Exception e)
                    {
                        Utils.Log(LogType.Error, "ParseMultiplayerDataProvider: Exception thrown refreshing feed: " + e);
                        isRefreshing = false;
                    }

                });
        }

        /// <summary>
        /// Runs the per-ghost incident fetches strictly in list order. Each link waits for the
        /// previous ghost's fetch to finish, whether it succeeded or not, before starting the next.
        /// With an empty list the handler fires after the initial no-op task.
        /// </summary>
        void AsyncLoadIncidentsForGhosts(IList<Ghost> playthroughs, Action resultHandler)
        {
            Task task = Task.Run(() => { });

            foreach (var currPlaythrough in playthroughs)
            {
                var currPlaythroughCopyRef = currPlaythrough;
                // Completed only after the ghost's whole fetch task ends, so the next ghost waits
                // for the fetch itself and not just for the request to start.
                var tcs = new TaskCompletionSource<bool>();
                task.ContinueWith((task2) =>
                    {
                        LoadIncidentsForGhost(currPlaythroughCopyRef).ContinueWith((prevTask) =>
                            {
                                tcs.SetResult(true);
                            });
                    });
                // The chain advances to this ghost's completion source rather than to the
                // continuation, which would finish before the fetch does.
                task = tcs.Task;
            }

            task.ContinueWith((task2) => { resultHandler.Invoke(); }); 
        }

        System.Threading.Tasks.Task LoadIncidentsForGhost(Ghost currPlaythrough)
        {
            return AsyncFetchIncidentsForGhost(currPlaythrough, incidents =>
                {
                    if (incidents != null)
                    {
                        Log("ParseMultiplayerDataProvider: Loaded " + incidents.Count + " incident(s) for Ghost with ID " + currPlaythrough.parsePlaythroughId);
                        // Incidents are stored read-only, ordered by clockTime ascending.
                        IList<IIncident> sortedIncidents = incidents.OrderBy(incident => incident.clockTime).ToList();
                        currPlaythrough.incidents = sortedIncidents.AsReadOnly();
                    }
                    else
                    {
                        Log(Utils.LogType.Warning, "Parse: Failed to load incidents for Ghost with ID " + currPlaythrough.parsePlaythroughId);
                        // A null list marks the ghost as failed, and the feed filter then drops
                        // it.
                        currPlaythrough.incidents = null;
                    }
                });
        }

        /// <summary>
        /// Throws InvalidCastException when the value is not a list of objects or holds something
        /// that is not a ParseObject.
        /// </summary>
        IList<ParseObject> ToParseObjectList(object result) 
        {
            IList<object> resultList = (IList<object>) result;
            return resultList.Select(obj => (ParseObject) obj).ToList();
        }

        /// <summary>
        /// Returns a completed task when the ghost has no playthrough ID, and resultHandler is then
        /// never called. An exception inside the continuation is swallowed and also leaves
        /// resultHandler uncalled. Otherwise the returned task ends once resultHandler has run.
        /// </summary>
        public System.Threading.Tasks.Task AsyncFetchIncidentsForGhost(Ghost ghost, Action<IList<IIncident>> resultHandler)
        {
            if (ghost.parsePlaythroughId != null)
            {
                var dictPara =  new Dictionary<string, object>()
                {
                    { "playthroughId", ghost.parsePlaythroughId }
                };
                
                // Unwrap makes the continuation's returned task the method's result, so callers
                // wait until resultHandler has run and not just until the cloud call returns.
                return ParseCloud.CallFunctionAsync<IList<ParseObject>>("incidentsForPlaythrough", dictPara).ContinueWith((System.Threading.Tasks.Task<IList<ParseObject>> parseResponse) =>
                    {
                        try
                        {
                            if (parseResponse.IsFaulted || parseResponse.Result == null)
                            {
                                ParseHelpers.LogParseResponseErrors(parseResponse);
                                Log(Utils.LogType.Warning, "Parsee errror retrieving incidents for Ghost with ID " + ghost.parsePlaythroughId);
                                // On failure the handler receives null instead of an empty list,
                                // which lets callers tell a failure apart from having no
                                // incidents.
                                resultHandler.Invoke(null);
                                return System.Threading.Tasks.Task.CompletedTask;
                            }
                            
                            var results = parseResponse.Result;
                            var incidentsHandled = new System.Threading.Tasks.TaskCompletionSource<bool>();
                            
                            AsyncIncidentArrayFromParseObjects(results, retrievedIncidents =>
                            {
                                resultHandler.Invoke(retrievedIncidents);
                                incidentsHandled.SetResult(true);
                            });
                            // Finishes only once the conversion callback has delivered the
                            // incidents.
                            return incidentsHandled.Task;
                        }
                        catch (Exception)
                        {
                            return System.Threading.Tasks.Task.CompletedTask;
                        }
                        
                    }).Unwrap();
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public void AsyncFetchGhostForPlaythroughId(string playthroughId, Action<Ghost> resultHandler)
        {
            // Builds a pointer to the existing Playthrough by id; FetchAsync then loads its
            // fields.
            ParseObject ghostObj = ParseObject.CreateWithoutData("Playthrough", playthroughId);
            // A failed fetch, like a null result, logs its errors and hands on a null ghost.
            ghostObj.FetchAsync().ContinueWith((System.Threading.Tasks.Task<ParseObject> parseResponse) =>
            {
                ParseObject ghostObject = parseResponse.IsFaulted ? null : parseResponse.Result;
                
                if (ghostObject != null)
                { 
                    // The ghost is built and the handler invoked inside the continuation, with no
                    // switch to the main thread.
                    Ghost ghost = Ghost.GhostWithPlaythroughParseObject(ghostObject);
                    resultHandler.Invoke(ghost);
                }
                else
                {
                    ParseHelpers.LogParseResponseErrors(parseResponse);
                    resultHandler.Invoke(null);
                }
            });
        }

        #endregion

        #region Properties

        IGameData gameData { get { return Static.gameData; } }

        #endregion

        #region Private

        /// <summary>
        /// Converts incidents one at a time through a chain of continuations, so only one link at a
        /// time appends to the shared list. Objects that convert to null, or that throw, are left
        /// out after a warning, so the result can be shorter than the input.
        /// </summary>
        void AsyncIncidentArrayFromParseObjects(IList<ParseObject> incidentObjects, Action<IList<IIncident>> resultHandler)
        {
            if (incidentObjects.Count > 0)
            {
                Task task = Task.Run(() => { });
                IList<IIncident> incidents = new List<IIncident>();
                foreach (var currParseObject in incidentObjects)
                {
                    var currParseObjectCopyRef = currParseObject;
                    task = task.ContinueWith((task2) =>
                        {
                            try
                            {
                                IIncident incident = ParseIncident.IncidentWithParseObject(currParseObjectCopyRef);
                                if (incident != null)
                                {
                                    incidents.Add(incident);
                                }
                            }
                            catch (Exception e)
                            {
                                Log(Utils.LogType.Warning, "ParseMultiplayerDataProvider: Failed to create Incident from ParseObject (" + currParseObjectCopyRef.ObjectId + "). Error Was: " + e);
                            }
                        });
                }
                task.ContinueWith((task2) =>
                    {
                        resultHandler.Invoke(incidents);
                    });
            }
            else
            {
                // Empty input completes at once, and the handler is called synchronously on the
                // caller's thread.
                resultHandler.Invoke(new List<IIncident>());
            }
        }

        /// <summary>
        /// Uses the same sequential chain as for incidents, and also gathers every custom journey
        /// on each ghost's route so they can be registered before the ghosts are handed on.
        /// </summary>
        void AsyncGhostArrayFromPlaythroughParseObjects(IList<ParseObject> playthroughObjects, Action<IList<Ghost>> resultHandler)
        {
            if (playthroughObjects.Count > 0)
            {
                Task task = Task.Run(() => { });
                IList<Ghost> ghosts = new List<Ghost>();
                IList<IJourneyInfo> ghostCustomJourneys = new List<IJourneyInfo>();
                foreach (var currPlaythroughObject in playthroughObjects)
                {
                    var currPlaythroughObjectCopyRef = currPlaythroughObject;
                    task = task.ContinueWith((task2) =>
                        {
                            Ghost ghost = Ghost.GhostWithPlaythroughParseObject(currPlaythroughObjectCopyRef);
                            // A playthrough that yields no ghost is skipped silently, along with
                            // its journeys.
                            if (ghost != null)
                            {
                                foreach (var journey in ghost.journeysOnRoute)
                                {
                                    if (journey.isCustom)
                                    {
                                        ghostCustomJourneys.Add(journey);
                                    }
                                }
                                ghosts.Add(ghost);
                            }
                        });
                }
                //We use ContinueInMainThreadWith as custom journeys need to be added to the journey manager,
                //which can only be done in the main thread, but we don't want to block the main thread to wait for the query to finish.
                task = task.ContinueInMainThreadWith((task2) =>
                    {
                        foreach (var journey in ghostCustomJourneys)
                        {
                            customJourneyManager.AddCustomJourney(journey);
                        }
                    });
                // Chained after the main-thread registration step, so the handler runs only once
                // that step has ended.
                task.ContinueWith((task2) =>
                    {
                        resultHandler.Invoke(ghosts);
                    });

            }
            else
            {
                // There is nothing to convert; the log includes the seed, and the handler gets an
                // empty list straight away.
                Log(string.Format("Parse: No appropriate playthroughs found on server? (seed {0})", gameData.random.seedIndex));
                resultHandler.Invoke(new List<Ghost>());
            }
        }

        static GameViews.Globe.IGlobeView globeView { get { return GameViews.Static.globeView; } }

        static ICustomJourneyManagerMutable customJourneyManager
        {
            get
            {
                // Null whenever no globe view exists.
                return globeView != null ? globeView.journeyManager.customJourneyManagerMutable : null;
            }
        }

        #endregion


        #region Types
        #endregion

        #region Statics

        #endregion

        #region Internal Vars
        #endregion

    }
}

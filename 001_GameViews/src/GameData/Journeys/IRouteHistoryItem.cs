using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Game;
using GameResources.MapData;
using Newtonsoft.Json;

namespace GameData.Journeys
{
    /// <summary>
    /// A journey, stored as part of travel history, complete or partial, with timings stored in it.
    /// </summary>
    public interface IRouteHistoryItem
    {
        /// <summary>
        /// The JourneyWithTimeScale object - the journey, with the timings stored in it.
        /// </summary>
        JourneyWithTimeScale journeyWithTiming {get;}

        /// <summary>
        /// The journey travelled, without timings.
        /// </summary>
        IJourneyInfo journey {get;}

        /// <summary>
        /// The start time of the item, as it appears in its journeyWithTimings.
        /// </summary>
        /// <seealso cref="endTime"/>
        Utils.Time startTime {get;}

        /// <summary>
        /// The end time of the item, as it appears in its journeyWithTimings.
        /// </summary>
        /// <remarks>
        /// This can provide the end time of a journey that was interrupted, for partially completed
        /// journeys.
        /// </remarks>
        /// <seealso cref="startTime"/>
        Utils.Time endTime {get;}

        /// <summary>
        /// The progress along the journeyWithTiming at which the player began using this item.
        /// 
        /// This will be above 0.0 if the player hadn't completed their previous travel item,
        /// and was in the middle of something when they used this item.
        /// </summary>
        /// <example>
        /// If this progress is 50%, the player hadn't completed the previous travel item.
        /// </example>
        double initialProgress {get;}

        /// <summary>
        /// The progress along the journey complete to at the end of the history item.
        /// </summary>
        double partialProgress {get;}
        
        /// <summary>
        /// The surface travel distance that was travelled by the item.
        /// </summary>
        float surfaceDistance {get;}
        
        /// <summary>
        /// The item's value, if the transport is special.
        /// </summary>
        string        transportType {get;set;}
        
        /// <summary>
        /// Whether or not the the used item crosses the date line.
        /// </summary>
        bool          crossesDateLine {get;}
        
        /// <summary>
        /// The cities that the travel item travelled over, in order from start to end city.
        /// </summary>
        ReadOnlyCollection<ICityInfo> citiesOnRoute {get;}
        
        /// <summary>
        /// Validates a journey's history item.
        /// </summary>
        string Validate();
        
        /// <summary>
        /// Returns where the journey was, in player time, at a given clock time, as a ratio of progress.
        /// </summary>
        /// <param name="clockTime">The clock time, eg. `player.clockTime`.</param>
        /// <example>
        /// If this returns 70%, the clock time is after the player is around 70% of the way down the
        /// journey (assuming they started not-yet at 0% or resumed partway at a higher startProgress).
        /// </example>
        float TimeProgressAtClockTime(Utils.Time clockTime);
    }

    /// <summary>
    /// A journey, stored as part of travel history, complete or partial with timings.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class RouteHistoryItem : IRouteHistoryItem
    {
        /// <summary>
        /// The route that the transport followed, complete or partial with timings. (serialized)
        /// </summary>
        [JsonPropertyAttribute]
        private JourneyWithTimeScale _journeyWithTiming;

        /// <summary>
        /// The item's value, if the transport is special.
        /// </summary>
        [JsonPropertyAttribute]
        private string _transportType;

        /// <summary>
        /// The progress along the journeyWithTiming at which the player began using the item. See property.
        /// </summary>
        [JsonPropertyAttribute]
        private double _initialProgress;

        /// <summary>
        /// The progress along the journeyWithTiming complete to when the player began using another item.
        /// </summary>
        [JsonPropertyAttribute]
        private double _partialProgress;
        
        /// <summary>
        /// This empty constructor is for deserialisation; the timing stays null until set, and most
        /// members throw until then.
        /// </summary>
        public RouteHistoryItem() {}

        /// <summary>
        /// Creates a new history item for a given journey by the player, from a start time to an end
        /// time. Progress can be from 0.0 to 1.0 to be incomplete.
        /// </summary>
        public RouteHistoryItem(IJourneyInfo   journey,
                         Utils.Time startTime, 
                         Utils.Time endTime, 
                         float      partialProgress)
        {
            _journeyWithTiming = new JourneyWithTimeScale(journey, startTime, endTime);
            _partialProgress = partialProgress;
        }

        /// <summary>
        /// Creates a new history item for a given journey by the player, from a start time to an end time,
        /// and tracking their start and end progress. For incomplete items progress can be starting from
        /// more than 0%, and to less than 100%.
        /// </summary>
        public RouteHistoryItem(IJourneyInfo   journey, 
                         Utils.Time startTime, 
                         Utils.Time endTime, 
                         float      initialProgress, 
                         float      partialProgress) 
        {
            // These constructors take float progress, while the ones below take double; initial
            // progress defaults to 0 where it is not given.
            _journeyWithTiming = new JourneyWithTimeScale(journey, startTime, endTime);
            _initialProgress = initialProgress;
            _partialProgress = partialProgress;
        }

        /// <summary>
        /// Creates a new history item for a copy of a given journey with timings, completed to a given
        /// progress, which allows one to have an item with (say) 5% of a route.
        /// </summary>
        public RouteHistoryItem(JourneyWithTimeScale journeyWithTiming, double partialProgress)
        {
            // The timing is copied, so a later change to the caller's object does not alter stored
            // history.
            _journeyWithTiming = new JourneyWithTimeScale(journeyWithTiming);
            _partialProgress = partialProgress;
        }

        /// <summary>
        /// Creates a new history item for a copy of a given journey with timings, starting and ending
        /// at the given progress values.
        /// </summary>
        public RouteHistoryItem(JourneyWithTimeScale journeyWithTiming, double initialProgress, double partialProgress)
        {
            _journeyWithTiming = new JourneyWithTimeScale(journeyWithTiming);
            _initialProgress = initialProgress;
            _partialProgress = partialProgress;
        }
        
        /// <summary>
        /// Gets the journey's timings.
        /// </summary>
        public JourneyWithTimeScale journeyWithTiming
        {
            get { return _journeyWithTiming;  }
        }

        /// <summary>
        /// The relevant journey that was travelled to produce the item in the history list.
        /// </summary>
        /// Convenience property which fetches it from its JourneyWithTimings
        public IJourneyInfo journey {
            get { return journeyWithTiming.journey; }
        }
        
        /// <summary>
        /// The time at which the player began using the item, in Utils.Time.
        /// Defaults to the item's start committed time.
        /// </summary>
        public Utils.Time startTime
        {
            // Start and end times come from the progress fractions rather than stored times, so an
            // item entered part way starts later than its journey's departure.
            get { return _journeyWithTiming.TimeAtProgress(initialProgress); }
        }

        /// <summary>
        /// The time at which the player completed using the item, in Utils.Time.
        /// Defaults to the item's end item, or for incomplete journeys, to the end progress.
        /// </summary>
        public Utils.Time endTime
        {
            get { return _journeyWithTiming.TimeAtProgress(partialProgress); }
        }
        
        /// <summary>
        /// The progress along the journeyWithTiming at which the player began using the item. See field.
        /// </summary>
        public double initialProgress {
            get { return _initialProgress; }
        }
        
        /// <summary>
        /// The progress along the journeyWithTiming complete to when the player began using another item.
        /// See field.
        /// </summary>
        public double partialProgress {
            get { return _partialProgress; }
        }

        /// <summary>
        /// The surface travel distance that was travelled by the item.
        /// </summary>
        public float surfaceDistance {
            // Distance counts only the part actually travelled. For example, a 1000 journey run
            // from 0.25 to 0.75 gives 500; an end before the start is clamped to 0 instead of
            // going negative.
            get { return this.journey.surfaceDistance * (float)Math.Max(this.partialProgress - this.initialProgress, 0); }
        }

        /// <summary>
        /// The item's value, if the transport is special.
        /// </summary>
        public string transportType {
            get { return _transportType;  }
            set { _transportType = value; }
        }
    
        /// <summary>
        /// Whether or not the the used item crosses the date line.
        /// </summary>
        public bool crossesDateLine {
            get { return this.journey.crossesDateLine; }
        }

        /// <summary>
        /// Where the journey was at a given clock time.
        /// </summary>
        /// <param name="clockTime">A time specified on the game clock - usually from Player.clockTime.</param>
        public float TimeProgressAtClockTime(Utils.Time clockTime)
        {
            float elapsedDuration = (clockTime - this.startTime).secondsFloat;
            float totalDuration = (this.endTime - this.startTime).secondsFloat;
            // The result is clamped to 0 to 1, so times before the start or after the end give the
            // bounds.
            return Utils.Maths.NormClamp(elapsedDuration, 0, totalDuration);
        }

        /// <summary>
        /// Validate the route history item. Returns an error message if validation fails, or if
        /// no error was found it returns null.
        /// </summary>
        public string Validate()
        {
            if (journeyWithTiming.journey == null)
            {
                return "RouteHistoryItem's route is null, is this an old save?";
            }
            // Only the order of departure and arrival is checked here; progress values are not
            // range checked.
            if (journeyWithTiming.departureTime > journeyWithTiming.arrivalTime)
            {
                return "RouteHistoryItem's arrival time is before its departure time?";
            }
            return null;
        }

        /// <summary>
        /// Cities this travel item travelled over.
        /// </summary>
        public ReadOnlyCollection<ICityInfo> citiesOnRoute {
            get {
                return this.journey.citiesOnJourney;
            }
        }

        /// <summary>
        /// Returns a Dictionary holding relevant parse data.
        /// </summary>
        public object parseData 
        {
            get 
            {
                IDictionary<string, object> data = new Dictionary<string, object>();

                data["routeWithTiming"] = _journeyWithTiming.parseData;
                // These times are written for the loader, which rebuilds the journey's timing from
                // them; they are the raw departure and arrival, not the progress-adjusted times.
                data["_startTime"] = _journeyWithTiming.departureTime.minutes;
                data["_endTime"]   = _journeyWithTiming.arrivalTime.minutes;
                data["_initialProgress"] = _initialProgress;
                data["_partialProgress"] = _partialProgress;
                data["transportType"] = transportType;
                
                return data;
            }
        }

        /// <summary>
        /// Returns a new RouteHistoryItem instance given relevant parse data, or null if it failed.
        /// </summary>
        /// <param name="parseData">A dictionary holding the parse data.</param>
        public static RouteHistoryItem CreateFromParseData(object parseData)
        {
            var instance = new RouteHistoryItem();

            IDictionary<string, object> data = (IDictionary<string, object>) parseData;
            Utils.Time startTime = Utils.Time.ForMinutes(Utils.Convert.ChangeType<int>(data["_startTime"]));
            Utils.Time endTime   = Utils.Time.ForMinutes(Utils.Convert.ChangeType<int>(data["_endTime"]));

            JourneyWithTimeScale route = JourneyWithTimeScale.CreateFromParseData(data["routeWithTiming"], startTime, endTime);
            if (route != null) 
            {
                instance._journeyWithTiming = route;
                object iProgress;
                // Initial progress is optional when loading and stays 0 if absent, so data saved
                // without it still loads as a leg started from the beginning.
                if (data.TryGetValue("_initialProgress", out iProgress)) 
                {
                    instance._initialProgress = Utils.Convert.ChangeType<double>(iProgress);
                }
                // Partial progress and transport type are required; a missing key throws instead
                // of returning null.
                instance._partialProgress    = Utils.Convert.ChangeType<double>(data["_partialProgress"]);
                instance._transportType      = Utils.Convert.ChangeType<string>(data["transportType"]);
                return instance;
            }
            else
            {
                Utils.Log(Utils.LogType.Warning, "RouteHistoryItem.CreateFromParseData: Failed due to invalid JourneyWithTimeScale (returning null)");
                return null;
            }
        }
    }
}

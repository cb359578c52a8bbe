using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GameResources.MapData;
using Game.Player;
using Newtonsoft.Json;

namespace GameData.Journeys
{
    /// <summary>
    /// Holds all route history.
    /// </summary>
    public interface IRouteHistory
    {
        /// <summary>
        /// The timed journeys in route-history, in the order the player took them.
        /// </summary>
        /// <remarks>
        /// This is immutable.
        /// </remarks>
        System.Collections.ObjectModel.ReadOnlyCollection<IRouteHistoryItem> historyItems {get;}
        
        /// <summary>
        /// The effective road followed, without timings included, in the order the player took them.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<IJourneyInfo> routeJourneysWithoutTimings {get;}
        
        /// <summary>
        /// The items in history that are incomplete.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<IRouteHistoryItem> partialRoutes {get;}
 
        /// <summary>
        /// The cities the player has travelled through, in the order they were visited.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<ICityInfo> citiesOnRoute {get;}
        /// <summary>
        /// The journeys the player has taken, in order.
        /// </summary>
        IList<IJourneyInfo> journeysOnRoute {get;}
        IRouteHistoryItem lastHistoryItem {get;}

        /// <summary>
        /// The time the player began on their journey.
        /// </summary>
        Utils.Time startTime {get;}

        /// <summary>
        /// The time the player's journey ended.
        /// </summary>
        /// <remarks>
        /// This is on the game clock. For player's clock time, use their <seealso cref="IPlayer.clockTime"/>.
        /// </remarks>
        Utils.Time endTime {get;}
        
        /// <summary>
        /// Whether or not the history is empty, and so the player hasn't travelled anywhere yet.
        /// </summary>
        bool isEmpty {get;}
        
        /// <summary>
        /// The total surface travel distance the player travelled in their journey.
        /// </summary>
        float surfaceDistance {get;}

        /// <summary>
        /// Adds and returns a <see cref="IRouteHistoryItem"/> for a journey, completed to `progressPortion`.
        /// </summary>
        IRouteHistoryItem AddItemWithJourneyWithTimeScale(JourneyWithTimeScale journeyWithTiming, double progressPortion);

        /// <summary>
        /// Whether or not the player travelled the date line when travelling through the map.
        /// </summary>
        bool crossesDateLine {get;}

        /// <summary>
        /// Given a clock time, returns the coordinates that the player was at when their clock hit
        /// that time.
        /// </summary>
        Vector2 CoordinatesAtClockTime(Utils.Time clockTime);

        /// <summary>
        /// Given a clock time, returns the route history item that covers that time.
        /// </summary>
        IRouteHistoryItem HistoryItemAtClockTime(Utils.Time time);

        /// <summary>
        /// Whether or not the travel history contains a visit to a city.
        /// </summary>
        bool ContainsCity(ICityInfo city);
        
        /// <summary>
        /// Given a journey, returns the first travel history item that covers that journey.
        /// </summary>
        IRouteHistoryItem HistoryItemForJourney(IJourneyInfo journey);
        
        /// <summary>
        /// Given a time, returns the travel history item that covers that time, or the item before it
        /// if the time falls between two items.
        /// </summary>
        IRouteHistoryItem HistoryItemAtTime(Utils.Time time);

        /// <summary>
        /// The history as plain dictionaries and lists, for uploading.
        /// </summary>
        object parseData {get;}

        /// <summary>
        /// Null when every item is sound, else what is wrong.
        /// </summary>
        string Validate();
    }

    /// <summary>
    /// Intended for users who are making changes to route history and need to mutate the state.
    /// </summary>
    public interface IRouteHistoryMutable : IRouteHistory
    {
        /// <summary>
        /// Add a new item to the travel history from a journey specified.
        /// </summary>
        new IRouteHistoryItem AddItemWithJourneyWithTimeScale(JourneyWithTimeScale journeyWithTiming, double progressPortion);
        
        /// <summary>
        /// Set the time the player's journey ended.
        /// </summary>
        new Utils.Time endTime {get;set;}
    }

    /// <summary>
    /// The state of player's journey through their route history.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class RouteHistory : IRouteHistory, IRouteHistoryMutable
    {
        #region Serialized data

        [JsonPropertyAttribute]
        List<RouteHistoryItem> _historyItems = new List<RouteHistoryItem>();
        [JsonPropertyAttribute]
        Utils.Time _endTime = Utils.Time.zero;

        #endregion

        #region Computed data
        
        /// <summary>
        /// Starts the journey history with no recorded journey items.
        /// </summary>
        public RouteHistory()
        {
        }

        /// <summary>
        /// Get all travel history items, from earliest to latest.
        /// This object is immutable.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<IRouteHistoryItem> historyItems
        {
            get
            {
                // A fresh list is built on each read, so the caller gets a snapshot that later
                // additions do not change.
                return _historyItems.Cast<IRouteHistoryItem>().ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Get all journeys, in order, from earliest to latest, without timings included.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<IJourneyInfo> routeJourneysWithoutTimings
        {
            get
            {
                return _historyItems.Select(x => x.journey).ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Get the route history items that are incomplete.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<IRouteHistoryItem> partialRoutes
        {
            get {
                // Only an item that ended short of full progress counts as partial; an item saved
                // with progress at or above 1 never appears here.
                return _historyItems.Where(x => x.partialProgress < 1).Select(x => (IRouteHistoryItem) x).ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Get the cities the player has travelled through, in order from earliest to latest.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ICityInfo> citiesOnRoute
        {
            get
            {
                var cities = new List<ICityInfo>();
                var items = _historyItems;
                int historyItemCount = items.Count;
                // Every item but the last drops its final city, because the next item's first city
                // is the same stop; with legs A-B-C and C-D the result is A, B, C, D rather than
                // A, B, C, C, D. With no items the loop never runs and the list is empty.
                for (int lastIndex = (historyItemCount - 1), i = 0; i <= lastIndex; i++) {
                    var item = items[i];
                    System.Collections.ObjectModel.ReadOnlyCollection<ICityInfo> itemCitiesOnRoute = item.citiesOnRoute;
                    cities.AddRange(itemCitiesOnRoute);
                    if (i < lastIndex) {
                        cities.RemoveAt(cities.Count - 1);
                    }
                }
                return cities.AsReadOnly();
            }
        }
        
        /// <summary>
        /// Get the journeys the player has taken, in order from earliest to latest.
        /// </summary>
        public IList<IJourneyInfo> journeysOnRoute
        {
            get {
                var journeys = new List<IJourneyInfo>();
                var items = _historyItems;
                int historyItemCount = items.Count;
                for (int i = 0, lastIndex = (historyItemCount - 1); i <= lastIndex; i++) {
                    var item = items[i];
                    journeys.Add(item.journey);
                }
                return journeys;
            }
        }
        
        /// <summary>
        /// Get the time at which the player began their route history.
        /// </summary>
        public Utils.Time startTime
        {
            // This assumes at least one item; on an empty history the index throws, so check
            // isEmpty first.
            get { return _historyItems[0].startTime; }
        }

        /// <summary>
        /// Get the time at which the player ended their route history.
        /// </summary>
        public Utils.Time endTime
        {
            get
            {
                // The getter also writes the field: it raises the stored end time to the latest
                // item end, so a later set to an earlier value is overridden on the next read
                // whenever an item ends after it.
                foreach(var item in _historyItems)
                    _endTime = Utils.Time.Max(_endTime, item.endTime);
                return _endTime;
            }
            set
            {
                _endTime = value;
            }
        }

        /// <summary>
        /// Get whether or not route history has anything in it.
        /// </summary>
        public bool isEmpty
        {
            get {
                return _historyItems.Count == 0;
            }
        }

        /// <summary>
        /// Get the total surface travel distance of the player's journey.
        /// </summary>
        public float surfaceDistance
        {
            get {
                float distance = 0;
                foreach(var item in _historyItems)
                    distance += item.surfaceDistance;
                return distance;
            }
        }

        /// <summary>
        /// Get whether or not the player travelled over the date line in their journey.
        /// </summary>
        public bool crossesDateLine
        {
            get
            {
                foreach(var item in _historyItems)
                    if(item.crossesDateLine)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Adds and returns a RouteHistoryItem for a journey, based off of its timings, with progress complete.
        /// </summary>
        public IRouteHistoryItem AddItemWithJourneyWithTimeScale(JourneyWithTimeScale journeyWithTiming)
        {
            return AddItemWithJourneyWithTimeScale(journeyWithTiming, 1);
        }

        /// <summary>
        /// Adds and returns a RouteHistoryItem for a journey with timings, completed to a given progress
        /// portion, so you can have an item with (say) 5% of a route.
        /// </summary>
        /// <remarks>
        /// If the previous item was left incomplete, the new item begins at the progress matching the
        /// time at which the previous item ended.
        /// </remarks>
        public IRouteHistoryItem AddItemWithJourneyWithTimeScale(JourneyWithTimeScale journeyWithTiming, double progressPortion)
        {
            RouteHistoryItem item;
            IRouteHistoryItem historyItem = lastHistoryItem;
            // With no previous item, progress is treated as complete, so the new item starts from
            // its own beginning.
            double partialProgress = (historyItem != null ? historyItem.partialProgress : 1);
            // The departure time is only used when a previous item exists, so the minimum time
            // here is never passed on.
            Utils.Time departureTime = (historyItem != null ? historyItem.journeyWithTiming.TimeAtProgress(partialProgress) : Utils.Time.minValue);
            // When the previous leg was interrupted, the new leg is entered at the progress
            // matching the moment the player left the old one. For example, if the old leg was
            // left at 40% at a time that falls halfway through the new leg's timing, the new item
            // starts at 0.5.
            if (historyItem != null && partialProgress < 1)
            {
                double initialProgress = journeyWithTiming.ProgressAtTime(departureTime);
                item = new RouteHistoryItem(journeyWithTiming, initialProgress, progressPortion);
            }
            else
            {
                item = new RouteHistoryItem(journeyWithTiming, progressPortion);
            }
            _historyItems.Add(item);
            return item;
        }


        public IRouteHistoryItem lastHistoryItem {
            get {
                return (_historyItems.Count > 0 ? _historyItems[_historyItems.Count - 1] : null);
            }
        }

        /// <summary>
        /// Returns the interpolated coordinates the player had at a given clock time.
        /// </summary>
        /// <param name="clockTime">A game clock time, which will measure.</param>
        public Vector2 CoordinatesAtClockTime(Utils.Time clockTime)
        {
            var items = _historyItems;
            foreach (var item in items) {
                Utils.Time startTime = item.startTime;
                Utils.Time endTime = item.endTime;
                // Items are checked in order: a time before an item's start gives that item's
                // start point, which is how gaps between legs resolve to the next leg's origin.
                if (clockTime <= startTime) {
                    return item.journeyWithTiming.CoordinatesAtProgress(0);
                } else if (clockTime <= endTime) {
                    return item.journeyWithTiming.CoordinatesAtTime(clockTime);
                }
            }
            // A time after every item gives the final leg's end point; an empty history gives the
            // zero vector.
            if(lastHistoryItem != null)
                return lastHistoryItem.journeyWithTiming.CoordinatesAtProgress(1);
            return Vector2.zero;
        }

        /// <summary>
        /// Returns the route-history item that covers a given clock time.
        /// </summary>
        /// <param name="time">A game clock time, which will measure.</param>
        public IRouteHistoryItem HistoryItemAtClockTime(Utils.Time time)
        {
            foreach (var item in _historyItems) {
                // Both ends are inclusive, so at a shared boundary the earlier item wins.
                if (item.startTime <= time && time <= item.endTime) {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns whether or not the player visited a specific city in their travel history.
        /// </summary>
        /// <param name="city">The city being searched for - does it exist in route history?</param>
        public bool ContainsCity(ICityInfo city)
        {
            return this.citiesOnRoute.Contains(city);
        }


        /// <summary>
        /// Returns the route-history item for a given journey, if the route history contains one,
        /// otherwise null.
        /// </summary>
        /// <param name="journey">The journey being searched for - does it exist in route history?</param>
        public IRouteHistoryItem HistoryItemForJourney(IJourneyInfo journey)
        {
            var items = _historyItems;
            int count = items.Count;
            for(int i = 0; i < count; i++) {
                IRouteHistoryItem historyItem = items[i];
                // This compares references, so an equal but separate journey object is not
                // matched.
                if(historyItem.journey == journey)
                    return historyItem;
            }
            return null;
        }
        
        /// <summary>
        /// Returns the route-history item covering a given game time, the item before it if the time
        /// falls between two items, or null.
        /// </summary>
        public IRouteHistoryItem HistoryItemAtTime(Utils.Time time)
        {
            IRouteHistoryItem before = null;
            var items = _historyItems;
            int itemsCount = items.Count;
            for(int i = 0; i < itemsCount; i++) {
                IRouteHistoryItem historyItem = items[i];
                // This relies on items being in time order: once the time falls before an item's
                // start, the previous item is returned, which is null if the time precedes the
                // first item.
                if(historyItem.startTime <= time && time <= historyItem.endTime)
                    return historyItem;
                else if(time < historyItem.startTime)
                    return before;
                before = historyItem;
            }
            // A time after the last item's end gives null, not the last item.
            return null;
        }
        
        /// <summary>
        /// Returns a dictionary that holds relevant parse data.
        /// </summary>
        public object parseData 
        {
            get 
            {
                IDictionary<string, object> data = new Dictionary<string, object>();

                // values
                var list = new List<object>();
                foreach(RouteHistoryItem history in _historyItems)
                    list.Add(history.parseData);
                data["_historyItems"] = list;
                // This reads the endTime property, so the saved value is already raised to the
                // latest item end and is stored as whole minutes.
                data["_endTime"] = endTime.minutes;

                return data;
            }
        }

        /// <summary>
        /// Creates a new RouteHistory instance from relevant Parse data, or null if it failed.
        /// </summary>
        /// <param name="parseData">A dictionary holding route history data </param>
        public static RouteHistory CreateFromParseData(IDictionary<string, object> parseData)
        {
            var instance = new RouteHistory();

            // A missing key or a value of another type throws here rather than returning null;
            // only a bad item gives null.
            IList<object> routeHistory = ((IList<object>) parseData["_historyItems"]);
            foreach(object history in routeHistory) {
                var route = RouteHistoryItem.CreateFromParseData(history);
                if(route == null) {
                    Utils.Log(Utils.LogType.Warning, "RouteHistory.CreateFromParseData: Failed due to invalid RouteHistoryItem (returning null)");
                    // One bad item discards the whole history instead of loading a partial one.
                    return null;
                }
                instance._historyItems.Add(route);
            }

            // This goes through the setter, so the saved value is stored as it was; the getter
            // still raises it on the next read.
            instance.endTime = Utils.Time.ForMinutes(Utils.Convert.ChangeType<int>(parseData["_endTime"]));

            return instance;
        }

        /// <summary>
        /// Validates all history items in this route history.
        /// </summary>
        /// User of method takes responsibility to log the validation failure to be cleaner.
        public string Validate() {
            foreach(var item in _historyItems) {
                string errorMessage = item.Validate();
                if(errorMessage != null) {
                    // IndexOf gives the first match, which is this item's position because the
                    // list holds distinct references.
                    return "RouteHistory: Error with item " + _historyItems.IndexOf(item) + ": " + errorMessage;
                }
            }
            int count = _historyItems.Count;
            if (count >= 2)
            {
                var prevItem = _historyItems[0];
                for (int i = 1; i < count; i++)
                {
                    var item = _historyItems[i];
                    Utils.Time departureTime = item.journeyWithTiming.TimeAtProgress(item.initialProgress);
                    Utils.Time prevArrivalTime = prevItem.journeyWithTiming.TimeAtProgress(prevItem.partialProgress);
                    // There is a 10 millisecond tolerance, so a leg may begin up to that much
                    // before the previous one ends without being reported as an overlap.
                    if (departureTime <= prevArrivalTime - Utils.Time.ForMilliseconds(10))
                        return "RouteHistory: Item " + (i - 1) + " ends after item " + i + " begins.";
                    prevItem = item;
                }
            }
            return null;
        }

        #endregion
    }
}

/*
 * Tracks one trip in progress between cities. It stores how far along the route the player is, how
 * many story sections have been told, and which characters travel on the route. Position, distance
 * and heading are read from the JourneyWithTimeScale at overallProgress. timeOfNextStoryChunk
 * picks when the next story content is due, and nextStorySectionProgress turns that time into a
 * progress value. The Change methods reshape the schedule by calling AddTiming with a progress and
 * a time; most first record the current progress against the current time and then move the
 * arrival point at progress 1.0. Only opt-in fields go to JSON, and the character table is rebuilt
 * after loading.
 */
using System.Collections.Generic;
using GameResources.Conversation;
using GameResources.MapData;
using Newtonsoft.Json;
using UnityEngine;
using Time = Utils.Time;
using LogType = Utils.LogType;

namespace Game {
    [JsonObject(MemberSerialization.OptIn)]
    public class ActiveJourney : IActiveJourney, IActiveJourneyMutable {
        /// <summary>
        /// Written only by DisableTravelMenu and cleared by the main constructor.
        /// </summary>
        [JsonProperty]
        private bool _performedPassDayActivity;

        [JsonProperty]
        private GameData.Journeys.JourneyWithTimeScale _journeyWithTiming;

        [JsonProperty]
        private string _transportTitle;

        [JsonProperty]
        private bool _seenDepartureContent;

        [JsonProperty]
        private bool _haveTalkedToFogg;

        /// <summary>
        /// Compared with numberOfStorySections to tell when content is finished and which day's
        /// content comes next.
        /// </summary>
        [JsonProperty]
        private int _journeyStorySectionsTold;

        /// <summary>
        /// Fraction of the route travelled, where 1.0 is arrival; ChangeJourneyTo turns it into a
        /// distance by multiplying by the route's surface distance.
        /// </summary>
        [JsonProperty]
        private double _overallProgress;

        /// <summary>
        /// Starts as the journey's day count; the Change methods reset or shift it, so it can end
        /// up below journeyStorySectionsTold.
        /// </summary>
        [JsonProperty]
        public int numberOfStorySections { get; set; }

        /// <summary>
        /// Not serialized; built in the main constructor and again in OnDeserializedMethod, and not
        /// recomputed when the route is diverted.
        /// </summary>
        private IDictionary<string, ICastMember> _charactersOnJourney;

        /// <summary>
        /// When true, timeOfNextStoryChunk uses a fixed default time of day instead of the
        /// journey's per-day content times.
        /// </summary>
        [JsonProperty]
        private bool routeIsCustomised {
            get { return journeyWithTiming.routeIsCustomised; }
        }

        /// <summary>
        /// Leaves every field at its default so JSON loading can fill the opt-in fields;
        /// OnDeserializedMethod then rebuilds the character table.
        /// </summary>
        public ActiveJourney() {}
        
        public ActiveJourney(IJourneyInfo journey, Time startTime, Time endTime) {
            _performedPassDayActivity = false;
            _journeyWithTiming = new GameData.Journeys.JourneyWithTimeScale(journey, startTime, endTime);
            _transportTitle = journey.displayName;
            // Must come after _journeyWithTiming is assigned, because CalculateCharactersOnJourney
            // reads journey through it.
            _charactersOnJourney = CalculateCharactersOnJourney();
            numberOfStorySections = journey.info.numberOfDays;
        }

        public ICityInfo destinationCity {
            get { return journey.destinationCity; }
        }

        public IJourneyInfo journey {
            get { return _journeyWithTiming.journey; }
        }

        public int startDayNumber {
            // Truncates the fractional day count, so any departure time on day 3 gives 3.
            get { return (int)startTime.days; }
        }
        
        public Time startTime {
            get { return _journeyWithTiming.departureTime; }
        }

        public Time startTimeOfDay {
            get { return startTime.hoursPart; }
        }

        public int arrivalDayNumber {
            get { return (int)arrivalTime.days; }
        }
        
        public Time arrivalTime {
            get { return _journeyWithTiming.arrivalTime; }
            // Setting this has no field of its own; it records the new time as the time at
            // progress 1.0.
            set { _journeyWithTiming.AddTiming(1.0, value); }
        }

        public Time arrivalTimeOfDay {
            get { return arrivalTime.hoursPart; }
        }

        public string transportTitle {
            // Falls back to the journey's display name whenever the stored title is null.
            get { return _transportTitle ?? journey.displayName; }
            set { _transportTitle = value; }
        }

        public bool seenDepartureContent {
            get { return _seenDepartureContent; }
            set { _seenDepartureContent = value; }
        }

        public int journeyStorySectionsTold {
            get { return _journeyStorySectionsTold; }
            set { _journeyStorySectionsTold = value; }
        }

        public int dayOfContentLastSeen {
            // Example: start day 5 with 2 sections told gives 6; with none told it gives 4, the
            // day before departure.
            get { return journeyStorySectionsTold + startDayNumber - 1; }
        }

        public double overallProgress {
            get { return _overallProgress; }
            set { _overallProgress = value; }
        }

        public bool departureContentPending {
            get { return (journey.departKnot != null) && !seenDepartureContent; }
        }

        public bool firstContentShown {
            get { return seenDepartureContent || journeyStorySectionsTold > 0; }
        }

        public bool lastContentShown {
            // Uses <= so it stays true if the section count is later reduced below the number
            // already told.
            get { return numberOfStorySections <= journeyStorySectionsTold; }
        }

        public Vector2 coordinates {
            get {
                return journeyWithTiming.CoordinatesAtProgress(overallProgress);
            }
        }

        public float distanceCovered {
            get {
                return journeyWithTiming.DistanceAtProgress(overallProgress);
            }
        }

        public float distance {
            get {
                return journey.surfaceDistance; 
            }
        }

        public float headingDirection {
            get {
                return journeyWithTiming.HeadingDirectionAtProgress(overallProgress);
            }
        }
        
        /// <summary>
        /// Order of checks: pending departure content comes one hour after departure. Otherwise the
        /// time is found for the next day's content, finished journeys return maxValue, the last
        /// section is forced near arrival, and the first section is held back from departure.
        /// Example: start day 3 10:00, arrival day 5 18:00, 3 sections, 2 told, city time day 4
        /// 20:00. Max with day 5 04:00 gives day 5 04:00. That lies inside day 3 12:00 to day 5
        /// 17:00, so day 5 04:00 is returned.
        /// </summary>
        public Time timeOfNextStoryChunk {
            get {
                Time departDayTimeExceptDepartureContent = startTime;
                Time arrivalTimeFull = arrivalTime;
                Time defaultDepartDayTime = departDayTimeExceptDepartureContent + Time.ForHours(1);
                if (departureContentPending) {                    
                    return defaultDepartDayTime;
                }

                int contentDay = startDayNumber + journeyStorySectionsTold;
                var dayNumberToTell = journeyStorySectionsTold + 1;
                // The per-day lookup uses a 1-based day index, one past the count already told.
                var timeOfDay = (routeIsCustomised ? GameData.Constants.kJourneyDefaultStoryTime : journey.TimeOfContentOnDay(dayNumberToTell));

                // Stays zero if the city lookup fails, which leaves the later Max and Clamp steps
                // to pick the result.
                var timeToHitCity = Time.zero;

                if (timeOfDay < Time.zero) {
                    // Because it's a negative time of day, it's a city arrival
                    var cityOnDay = journey.CityToHitOnDay(dayNumberToTell);
                    if (cityOnDay != null) {
                        var requiredProgress = journeyWithTiming.ProgressRequiredToHit(cityOnDay);
                        // float.MaxValue is the signal that the city is not on this route.
                        if (requiredProgress < float.MaxValue) {
                            timeToHitCity = TimeToHitProgress(requiredProgress);
                        }
                        else {
                            Utils.Log(LogType.Warning,
                                "ActiveJourney didn't find a progress for city " + cityOnDay.name);
                        }
                    }
                    else {
                        Utils.Log(LogType.Warning,
                            "ActiveJourney didn't a city for day " + dayNumberToTell);
                    }
                }
                else {
                    // A non-negative time of day is an offset into contentDay. For example, start
                    // day 3 with 1 section told and 14:00 gives day 4 14:00.
                    timeToHitCity = Time.ForDays(contentDay) + timeOfDay;
                }

                // Checked after the lookup, so the warnings above can still be logged for a
                // journey that has finished.
                if (numberOfStorySections <= journeyStorySectionsTold) {
                    return Time.maxValue;
                }

                // The final section lands no earlier than 04:00 on the arrival day. It is then
                // kept between two hours after departure and one hour before arrival.
                if (journeyStorySectionsTold == numberOfStorySections - 1) {
                    Time clampMinTime = departDayTimeExceptDepartureContent + Time.ForHours(2);
                    Time clampMaxTime = arrivalTimeFull - Time.ForHours(1);
                    Time arrivalDayTime = Time.ForDays(arrivalDayNumber) + Time.ForHours(4);
                    Time endDayForced = Time.Max(timeToHitCity, arrivalDayTime);
                
                    return Time.Clamp(endDayForced, clampMinTime, clampMaxTime);
                }

                if (journeyStorySectionsTold == 0) {
                    // Defaults to at least three hours after departure: the one-hour departure
                    // slot plus two.
                    return Time.Max(timeToHitCity, defaultDepartDayTime + Time.ForHours(2));
                }
                
                return timeToHitCity;
            }
        }

        public bool performedPassDayActivity {
            get { return _performedPassDayActivity; }
        }

        public bool haveTalkedToFogg {
            get { return _haveTalkedToFogg; }
            set { _haveTalkedToFogg = value; }
        }

        public GameData.Journeys.JourneyWithTimeScale journeyWithTiming {
            get { return _journeyWithTiming; }
        }

        /// <summary>
        /// Filters the global cast by IsOnJourney and keys the result by name, so a later character
        /// with the same name replaces an earlier one.
        /// </summary>
        private IDictionary<string, ICastMember> CalculateCharactersOnJourney() {
            var allCharacters = GameResources.Static.conversationData.castMembers;
            var thisJourney = journey;
            var charactersOnJourney = new Dictionary<string, ICastMember>();

            foreach (var character in allCharacters.Values) {
                if (character.IsOnJourney(thisJourney)) {
                    charactersOnJourney[character.name] = character;
                }
            }

            return charactersOnJourney;
        }

        /// <summary>
        /// Keeps the arrival day, moves the time of day by the delta clamped to 01:00–23:00, and
        /// never goes earlier than currentTime. Example: day 6 22:00 plus 3 hours clamps to day 6
        /// 23:00. When the time changes, the current progress is recorded at currentTime before
        /// arrival moves, so the part already travelled keeps its schedule.
        /// </summary>
        public void ChangeArrivalTimeBy(Time timeDelta, Time currentTime) {
            var originalArrivalDayNumber = arrivalTime.days;
            var newArrivalTimeOfDay = Time.Clamp(arrivalTimeOfDay + timeDelta, Time.ForHours(1), Time.ForHours(23));
            var newArrivalTime = Time.ForDays(originalArrivalDayNumber) + newArrivalTimeOfDay;

            newArrivalTime = Time.Max(newArrivalTime, currentTime);
            
            if (arrivalTime != newArrivalTime) {
                _journeyWithTiming.AddTiming(overallProgress, currentTime);
                arrivalTime = newArrivalTime;
            }
        }

        /// <summary>
        /// Diverts the trip to a new city, keeping the distance already covered. The new route is
        /// registered with the custom journey manager, progress is recomputed on it, and
        /// daysOfStory more sections are allowed. Example when under way: today day 10 and
        /// daysOfStory 3 give a target of day 13 and a latest of day 15. An arrival on day 17 moves
        /// back 2 days to day 15 at the same hour, and an arrival on day 12 becomes now plus 3
        /// days.
        /// </summary>
        public void ChangeJourneyTo(ICityInfo newDestinationCity, int daysOfStory, Time currentTime, IJourneyInfo journeyToCopy) {
            // Capped at the old route length because progress times distance can exceed it.
            var currentDistance = Mathf.Min((float)overallProgress * distance, journey.surfaceDistance);

            _journeyWithTiming = _journeyWithTiming.CreateDivertedJourneyTo(newDestinationCity, currentDistance, journeyToCopy);
            if (_journeyWithTiming.arrivalTime < currentTime) {
                _journeyWithTiming.AddTiming(1.0, currentTime);
            }

            // Capped again because the diverted route may be shorter than the distance already
            // covered.
            currentDistance = Mathf.Min(currentDistance, _journeyWithTiming.journey.surfaceDistance);
            customJourneyManager.AddCustomJourney(_journeyWithTiming.journey);
            overallProgress = _journeyWithTiming.ProgressAtDistance(currentDistance);
            numberOfStorySections = journeyStorySectionsTold + daysOfStory;

            var targetArrivalDay = (int)currentTime.days + daysOfStory;
            if (currentDistance > 0f) {
                var latestArrivalDay = targetArrivalDay + 2;
                var newArrivalTime = _journeyWithTiming.arrivalTime;
                if (_journeyWithTiming.arrivalTime.days < targetArrivalDay) {
                    newArrivalTime = currentTime + Time.ForDays(daysOfStory);
                } else if (_journeyWithTiming.arrivalTime.days > latestArrivalDay) {
                    newArrivalTime = _journeyWithTiming.arrivalTime - Time.ForDays(_journeyWithTiming.arrivalTime.days - latestArrivalDay);
                }
                _journeyWithTiming.AddTiming(overallProgress, currentTime);
                _journeyWithTiming.AddTiming(1.0, newArrivalTime);
            } else {
                var newArrivalTime = _journeyWithTiming.arrivalTime;
                if (_journeyWithTiming.arrivalTime.days < targetArrivalDay) {
                    newArrivalTime = _journeyWithTiming.arrivalTime + Time.ForDays(daysOfStory);
                }
                if (_journeyWithTiming.arrivalTime < currentTime) {
                    newArrivalTime = _journeyWithTiming.arrivalTime + Time.ForDays(daysOfStory);
                }
                _journeyWithTiming.AddTiming(1.0, newArrivalTime);
            }
        }

        /// <summary>
        /// Current time here comes from the schedule at the current progress, not from a clock. A
        /// zero change does nothing. If one section is left and that time is past arrival, arrival
        /// becomes two hours later only when that stays before 23:00. For example, 20:30 gives
        /// 22:30, while 21:30 undoes the section change and returns. Otherwise arrival shifts by
        /// whole days, and a negative value shifts it earlier.
        /// </summary>
        public void ChangeJourneyLengthBy(int daysToTravel) {
            if (daysToTravel != 0) {
                Time currentTime = journeyWithTiming.TimeAtProgress(overallProgress);

                numberOfStorySections += daysToTravel;

                if ((numberOfStorySections == 1) && (currentTime > arrivalTime)) {
                    if (currentTime.hoursPart.hours + 2 < 23) {
                        journeyWithTiming.AddTiming(overallProgress, currentTime);
                        arrivalTime = currentTime + Time.ForHours(2);
                    } else {
                        numberOfStorySections -= daysToTravel;
                        return;
                    }
                } else {
                    journeyWithTiming.AddTiming(overallProgress, currentTime);
                    arrivalTime = arrivalTime + Time.ForDays(daysToTravel);
                }
            }
        }

        /// <summary>
        /// Sets the remaining section count and moves arrival by the gap between the wanted and
        /// current remaining days. Example: now day 4 12:00, arrival day 6 12:00, wanted 3 gives a
        /// shift of +1 day to day 7 12:00. The shift is applied to arrivalTime read after the
        /// current progress has been recorded.
        /// </summary>
        public void ChangeJourneyLengthRemainingTo(int daysToTravel) {
            numberOfStorySections = journeyStorySectionsTold + daysToTravel;
            Time currentTime = journeyWithTiming.TimeAtProgress(overallProgress);
            journeyWithTiming.AddTiming(overallProgress, currentTime);
            var currentDaysToTravel = (arrivalTime - currentTime).days;
            var difference = daysToTravel - currentDaysToTravel;
            journeyWithTiming.AddTiming(1.0, journeyWithTiming.arrivalTime + Time.ForDays(difference));
        }

        /// <summary>
        /// Lists who can be talked to on the given day of the journey. A character is hidden by an
        /// unset lock flag, by the day being past untilDay or before fromDay, or by a departure
        /// city off this route. Returns null rather than an empty dictionary.
        /// </summary>
        public IDictionary<string, ICastMember> ConverseCharacterDataOnDay(int dayNumber)
        {
            var ret = new Dictionary<string, ICastMember>();

            // Only characters cached in _charactersOnJourney are considered.
            foreach (var character in _charactersOnJourney.Values) {
                var showCharacter = true;

                var lockName = character.lockVariable;
                if ((lockName != null) && !GameData.Static.gameData.player.ValueOfInkFlag(lockName))
                    showCharacter = false;

                var untilDay = character.untilDay;
                if (showCharacter && (untilDay > 0) && (dayNumber >= untilDay))
                    showCharacter = false;

                var fromDay = character.fromDay;
                if (showCharacter && (fromDay > 0) && (dayNumber < fromDay))
                    showCharacter = false;
                
                var startCity = character.departsAtCity;
                if (showCharacter && (startCity != null))
                {
                    var progress = journeyWithTiming.ProgressRequiredToHit(startCity);
                    if (progress >= float.MaxValue)
                        showCharacter = false;
                }

                if (showCharacter)
                    ret[character.name] = character;
            }

            if (ret.Count == 0)
                return null;

            return ret;
        }

        /// <summary>
        /// Stores the flag that performedPassDayActivity reports.
        /// </summary>
        public void DisableTravelMenu(bool disable) {
            _performedPassDayActivity = disable;
        }

        public double nextStorySectionProgress {
            // Gives double.MaxValue when the next chunk is due after arrival, which includes a
            // finished journey returning Time.maxValue.
            get { return ProgressRequiredToHitTime(timeOfNextStoryChunk); }
        }

        /// <summary>
        /// Runs after JSON has restored _journeyWithTiming, so journey is available for rebuilding
        /// the character table.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        internal void OnDeserializedMethod(System.Runtime.Serialization.StreamingContext context) {
            _charactersOnJourney = CalculateCharactersOnJourney();
        }

        private Time TimeToHitProgress(float progress) {
            return journeyWithTiming.TimeAtProgress(progress);
        }

        private double ProgressRequiredToHitTime(Time time) {
            // Times after arrival have no progress on this route and give double.MaxValue.
            if (time <= arrivalTime) {
                return journeyWithTiming.ProgressAtTime(time);
            }

            return double.MaxValue;
        }

        /// <summary>
        /// Null whenever there is no globe view; customJourneyManager follows the same chain.
        /// </summary>
        private static GameViews.Globe.IJourneyManager journeyManager {
            get {
                return (GameViews.Static.globeView == null) ? null : GameViews.Static.globeView.journeyManager;
            }
        }

        private static GameData.Journeys.ICustomJourneyManagerMutable customJourneyManager {
            get {
                return (journeyManager == null) ? null : journeyManager.customJourneyManagerMutable;
            }
        }
    }
}

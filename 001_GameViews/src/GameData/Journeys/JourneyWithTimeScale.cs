using System.Collections.Generic;
using GameResources.MapData;
using Newtonsoft.Json;
using UnityEngine;

namespace GameData.Journeys
{
    /// <summary>
    /// A journey with its timing: game times pinned at points of progress (0 at departure, 1 at
    /// arrival), between which time runs evenly, and progress runs evenly with distance. Saved with
    /// the journey's name, which is looked up in the map data or among the custom journeys when
    /// the journey is first read.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class JourneyWithTimeScale
    {
        private struct Timing
        {
            public double progress;
            public Utils.Time time;
        }

        [JsonProperty] private string _journeyName;
        [JsonProperty] private List<Timing> _timings = new List<Timing>();
        [JsonProperty] private bool _routeIsCustomised;

        private IJourneyInfo _journey;

        [JsonConstructor]
        private JourneyWithTimeScale()
        {
        }

        public JourneyWithTimeScale(IJourneyInfo journey, Utils.Time departureTime, Utils.Time arrivalTime)
        {
            _journey = journey;
            _journeyName = journey.name;
            AddTiming(0.0, departureTime);
            AddTiming(1.0, arrivalTime);
        }

        public JourneyWithTimeScale(JourneyWithTimeScale other)
        {
            _journey = other._journey;
            _journeyName = other._journeyName;
            _timings.AddRange(other._timings);
            _routeIsCustomised = other._routeIsCustomised;
        }

        public IJourneyInfo journey { get { return _journey ?? (_journey = JourneyNamed(_journeyName)); } }
        public Utils.Time departureTime { get { return TimeAtProgress(0.0); } }
        public Utils.Time arrivalTime { get { return TimeAtProgress(1.0); } }
        /// <summary>
        /// True once the journey has been diverted from its route.
        /// </summary>
        public bool routeIsCustomised { get { return _routeIsCustomised; } }

        /// <summary>
        /// Pins the time at a progress, replacing any time pinned there before.
        /// </summary>
        public void AddTiming(double progress, Utils.Time time)
        {
            _timings.RemoveAll(timing => timing.progress == progress);
            int index = _timings.FindIndex(timing => timing.progress > progress);
            _timings.Insert(index < 0 ? _timings.Count : index, new Timing { progress = progress, time = time });
        }

        /// <summary>
        /// Progress outside the pinned range gives the first or last pinned time.
        /// </summary>
        public Utils.Time TimeAtProgress(double progress)
        {
            for (int i = 1; i < _timings.Count; ++i)
            {
                Timing from = _timings[i - 1], to = _timings[i];
                if (progress < to.progress || i == _timings.Count - 1)
                {
                    double proportion = System.Math.Min(System.Math.Max((progress - from.progress) / (to.progress - from.progress), 0.0), 1.0);
                    return from.time + (to.time - from.time) * proportion;
                }
            }
            return _timings[0].time;
        }

        /// <summary>
        /// Times outside the pinned range give the first or last pinned progress.
        /// </summary>
        public double ProgressAtTime(Utils.Time time)
        {
            for (int i = 1; i < _timings.Count; ++i)
            {
                Timing from = _timings[i - 1], to = _timings[i];
                if (time < to.time || i == _timings.Count - 1)
                {
                    long span = (to.time - from.time).nanoseconds;
                    double proportion = span > 0 ? System.Math.Min(System.Math.Max((double)(time - from.time).nanoseconds / span, 0.0), 1.0) : 1.0;
                    return from.progress + (to.progress - from.progress) * proportion;
                }
            }
            return _timings[0].progress;
        }

        public double ProgressAtDistance(float distance)
        {
            float surfaceDistance = journey.surfaceDistance;
            return surfaceDistance > 0 ? Mathf.Clamp01(distance / surfaceDistance) : 1.0;
        }

        public float DistanceAtProgress(double progress)
        {
            return (float)progress * journey.surfaceDistance;
        }

        public Vector2 CoordinatesAtProgress(double progress)
        {
            return journey.GetCoordinatesAtDistance(DistanceAtProgress(progress));
        }

        public Vector2 CoordinatesAtTime(Utils.Time time)
        {
            return CoordinatesAtProgress(ProgressAtTime(time));
        }

        public float HeadingDirectionAtProgress(double progress)
        {
            return journey.HeadingDirectionAtDistance(DistanceAtProgress(progress));
        }

        /// <summary>
        /// float.MaxValue when the journey does not reach the city.
        /// </summary>
        public float ProgressRequiredToHit(ICityInfo city)
        {
            float distance = journey.DistanceRequiredToHit(city);
            return distance == float.MaxValue ? float.MaxValue : (float)ProgressAtDistance(distance);
        }

        /// <summary>
        /// Leaves the journey at a distance along it for the city, along the route of journeyToCopy
        /// when given. The made-up journey joins the custom journeys; the departure and arrival
        /// times stay as they were.
        /// </summary>
        public JourneyWithTimeScale CreateDivertedJourneyTo(ICityInfo city, float divertAtDistance, IJourneyInfo journeyToCopy)
        {
            IJourneyInfo divertedJourney = CustomJourneyInfo.CreateDivertedJourney(journey, city, divertAtDistance, journeyToCopy);
            var diverted = new JourneyWithTimeScale(divertedJourney, departureTime, arrivalTime);
            diverted._routeIsCustomised = true;
            return diverted;
        }

        /// <summary>
        /// The journey's name, for uploads; the times are sent alongside.
        /// </summary>
        public object parseData
        {
            get { return new Dictionary<string, object> { { "journeyName", _journeyName } }; }
        }

        /// <summary>
        /// Null when the journey named in the data is not known here.
        /// </summary>
        public static JourneyWithTimeScale CreateFromParseData(object parseData, Utils.Time departureTime, Utils.Time arrivalTime)
        {
            var data = (IDictionary<string, object>)parseData;
            IJourneyInfo journey = JourneyNamed(Utils.Convert.ChangeType<string>(data["journeyName"]));
            return journey != null ? new JourneyWithTimeScale(journey, departureTime, arrivalTime) : null;
        }

        private static IJourneyInfo JourneyNamed(string name)
        {
            return GameResources.Static.mapData.journeys.GetOrDefault(name) ?? Static.journeyData.customJourneysMutable.GetJourneyWithName(name);
        }
    }
}

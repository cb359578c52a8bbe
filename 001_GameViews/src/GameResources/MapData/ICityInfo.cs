using System.Collections.ObjectModel;
using UnityEngine;

namespace GameResources.MapData
{
    /// <summary>
    /// A city of the map.
    /// </summary>
    public interface ICityInfo
    {
        /// <summary>
        /// The key of the city in the map data.
        /// </summary>
        string name { get; }
        string displayName { get; }
        /// <summary>
        /// x runs 0..1 eastward from the date line and wraps; y runs from 0 at the north pole to 1
        /// at the south pole.
        /// </summary>
        Vector2 location { get; }
        string continent { get; }
        bool isLondon { get; }
        /// <summary>
        /// A point of the map that is not shown or offered as a city.
        /// </summary>
        bool isFakeCity { get; }
        string gradientName { get; }
        bool hasMarket { get; }
        bool hasBank { get; }
        bool hasHotel { get; }
        CityMarketInfo market { get; }
        /// <summary>
        /// 0 at London, growing eastward to just under 1.
        /// </summary>
        float distanceEastOfLondon { get; }
        ReadOnlyCollection<IJourneyInfo> outboundJourneys { get; }
        /// <summary>
        /// Surface distance, in radians of the globe.
        /// </summary>
        float DistanceFrom(ICityInfo city);
    }
}

using UnityEngine;

namespace GameResources.MapData
{
    /// <summary>
    /// The map: cities and the journeys between them, by key, and the transport groups.
    /// </summary>
    public interface IMapData
    {
        Utils.ReadOnlyDictionary<string, ICityInfo> cities { get; }
        Utils.ReadOnlyDictionary<string, IJourneyInfo> journeys { get; }
        /// <summary>
        /// Null when no journey type has this condition.
        /// </summary>
        IJourneyTypeInfo JourneyTypeForCondition(string condition);
        string TransportCategoryFromTransportType(string transportType);
        string TransportMediumFromTransportType(string transportType);
        /// <summary>
        /// Null when no city stands at exactly this location.
        /// </summary>
        ICityInfo FindCityAtLocation(Vector2 location);
    }
}

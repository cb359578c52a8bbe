using System.Collections.ObjectModel;

namespace GameResources.MapData
{
    /// <summary>
    /// The transport types and continents the map data names.
    /// </summary>
    public interface ITags
    {
        ReadOnlyCollection<string> transportTypes { get; }
        ReadOnlyCollection<string> continents { get; }
    }
}

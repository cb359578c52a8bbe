namespace GameResources.MapData
{
    /// <summary>
    /// The transport types and continents the map data names; nothing reads them yet.
    /// </summary>
    public interface ITags
    {
    }
}

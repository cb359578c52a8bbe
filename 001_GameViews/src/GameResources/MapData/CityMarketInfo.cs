namespace GameResources.MapData
{
    /// <summary>
    /// Names the market of a city, as the map data gives it.
    /// </summary>
    public class CityMarketInfo
    {
        public string marketName { get; set; }
        public string description { get; set; }
    }
}

using GameData;

namespace GameResources.MapData
{
    /// <summary>
    /// The price and size of one increase of a journey's luggage.
    /// </summary>
    public interface IJourneyExtraLuggageInfo
    {
        MoneyValue cost { get; }
        int extraCapacity { get; }
    }
}

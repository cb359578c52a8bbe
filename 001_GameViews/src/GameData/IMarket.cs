using System.Collections.ObjectModel;

namespace GameData
{
    /// <summary>
    /// The market of one city, as the player finds it.
    /// </summary>
    public interface IMarket
    {
        ReadOnlyCollection<MarketItem> items { get; }
        string displayName { get; }
        string displayDescription { get; }
        bool sellsCases { get; }
        /// <summary>
        /// The suitcase price, as text.
        /// </summary>
        string casePrice { get; }
    }
}

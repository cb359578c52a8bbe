using System.Collections.ObjectModel;
using GameResources.Items;
using GameResources.MapData;

namespace GameData
{
    /// <summary>
    /// The market of one city, as the player finds it.
    /// </summary>
    public interface IMarket
    {
        ICityInfo city { get; }
        ReadOnlyCollection<MarketItem> items { get; }
        string displayName { get; }
        string displayDescription { get; }
        bool sellsCases { get; }
        /// <summary>
        /// The suitcase price, as text.
        /// </summary>
        string casePrice { get; }
        bool SellsItem(IItem item);
    }
}

using UnityEngine;
using System.Collections.ObjectModel;

namespace GameResources.Items
{
  /// <summary>
  /// One good, as read from the item data.
  /// </summary>
  public interface IItem
  {
    /// <summary>
    /// The key of the item in the data.
    /// </summary>
    string name { get; }
    string displayName { get; }
    string clueDisplayName { get; }
    string description { get; }
    string displayDescription { get; }
    string descriptionOfItem { get; }
    IItemSaleStats stats { get; }
    ItemType type { get; }
    Sprite icon { get; }
    bool uniqueItem { get; }
    int inLondonMarketOnPlaythrough { get; }
    bool inLondonMarketOnAllPlaythroughs { get; }
    bool CanBePurchasedInContinent( string continent );
    /// <summary>
    /// City keys; null when the data lists none.
    /// </summary>
    ReadOnlyCollection<string> hardCodedPurchaseMarkets { get; }
    ReadOnlyCollection<string> hardCodedSaleMarkets { get; }
    string nameOfSet { get; }
    /// <summary>
    /// Health given to Fogg when the item is used in a conversation with him; 0 for none.
    /// </summary>
    int healthBoostInConversationWithFogg { get; }
  }
}

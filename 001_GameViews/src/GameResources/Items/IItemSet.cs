using System.Collections.ObjectModel;
using GameResources.MapData;

namespace GameResources.Items
{
  /// <summary>
  /// A named group of goods that boosts bribes or health on some journeys.
  /// </summary>
  public interface IItemSet
  {
    string name { get; }
    ReadOnlyCollection<IItem> items { get; }
    bool ValidForJourneyAndPurpose( IJourneyInfo journey, ItemPurpose purpose );
    bool ValidForPurpose( ItemPurpose purpose );
    int scaleOfEffect { get; }
  }
}

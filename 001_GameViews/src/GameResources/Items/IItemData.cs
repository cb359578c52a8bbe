namespace GameResources.Items
{
  /// <summary>
  /// All goods and sets of goods, by key.
  /// </summary>
  public interface IItemData
  {
    Utils.ReadOnlyDictionary<string, IItem> items { get; }
    Utils.ReadOnlyDictionary<string, IItemSet> itemSets { get; }
  }
}

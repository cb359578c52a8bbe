namespace GameResources.Items
{
  /// <summary>
  /// Price, base quantity and cargo size of a good.
  /// </summary>
  public interface IItemSaleStats
  {
    GameData.MoneyValue basePrice { get; }
    int baseQuantity { get; }
    int size { get; }
  }
}

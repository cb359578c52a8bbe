namespace GameResources.Items
{
  /// <summary>
  /// What a set of goods is used for on a journey.
  /// </summary>
  public enum ItemPurpose
  {
    Health,
    Bribe
  }
}

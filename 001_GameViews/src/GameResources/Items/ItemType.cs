namespace GameResources.Items
{
  /// <summary>
  /// Kind of a good; the data names it by member name. The order indexes the markets' rarity
  /// table, so members keep their places.
  /// </summary>
  public enum ItemType
  {
    Trading,
    Precious,
    Story,
    Timetable,
    Social,
    SUPPORT
  }
}

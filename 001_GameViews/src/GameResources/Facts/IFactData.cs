namespace GameResources.Facts
{
  /// <summary>
  /// The facts told about cities; nothing reads them yet.
  /// </summary>
  public interface IFactData
  {
  }
}

namespace GameResources
{
  /// <summary>
  /// The short musical stings; nothing reads them yet.
  /// </summary>
  public interface IAudioStingData
  {
  }
}

namespace GameResources
{
  /// <summary>
  /// The ambient sound data; nothing reads it yet.
  /// </summary>
  public interface IAudioscapeData
  {
  }
}

namespace GameResources
{
  /// <summary>
  /// Placement data of the landmark pictures, by name.
  /// </summary>
  public interface IImagePlacements
  {
    LandmarkImageData GetLandmarkPlacement( string name );
  }
}

using UnityEngine;
using GameResources.MapData;

namespace GameResources
{
  /// <summary>
  /// Pictures the views show for transport and cities.
  /// </summary>
  public interface IAssetData
  {
    Sprite IconForTransport( string transportType );
    /// <summary>
    /// Null when the city has no landmark picture.
    /// </summary>
    LandmarkImageData ImagePlacementForCity( string cityName );
  }
}

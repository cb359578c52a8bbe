using UnityEngine;

namespace GameResources
{
  /// <summary>
  /// Transport icons come from the "Transport Icons" resource folder, named by transport type;
  /// city landmarks come from the image placements, named by city.
  /// </summary>
  public class AssetData : MonoBehaviour, IAssetData
  {
    private const string kTransportIconsFolder = "Transport Icons";

    public Sprite IconForTransport( string transportType )
    {
      return Resources.Load<Sprite>( Utils.Resource.PathCombine( kTransportIconsFolder, transportType ) );
    }

    public LandmarkImageData ImagePlacementForCity( string cityName )
    {
      IImagePlacements imagePlacements = Static.imagePlacements;
      return imagePlacements != null ? imagePlacements.GetLandmarkPlacement( cityName ) : null;
    }
  }
}

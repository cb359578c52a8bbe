using UnityEngine;

namespace GameResources.Facts
{
  /// <summary>
  /// Provider of the city facts; it holds none, as nothing reads them.
  /// </summary>
  public class FactData : MonoBehaviour, IFactData
  {
  }
}

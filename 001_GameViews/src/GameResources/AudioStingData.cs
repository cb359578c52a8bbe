using UnityEngine;

namespace GameResources
{
  /// <summary>
  /// Provider of the musical stings; it holds none, as nothing reads them.
  /// </summary>
  public class AudioStingData : MonoBehaviour, IAudioStingData
  {
  }
}

using UnityEngine;

namespace GameResources
{
  /// <summary>
  /// Provider of the ambient sound data; it holds none, as nothing reads it.
  /// </summary>
  public class AudioscapeData : MonoBehaviour, IAudioscapeData
  {
  }
}

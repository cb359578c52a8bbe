// Stand-in for UnityEngine.AudioClip: a silent sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}

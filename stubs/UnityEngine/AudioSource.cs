// Stand-in for UnityEngine.AudioSource: a silent player that keeps its clip, volume, loop and playing state.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip oneShotClip)
		{
		}
	}
}

using UnityEngine;

namespace Game.Audio
{
    /// <summary>
    /// Loops the music through the AudioSource beside it, from the start of the game.
    /// </summary>
    public class MusicController : MonoBehaviour
    {
        public AudioClip music;

        AudioSource _source;

        void Awake()
        {
            _source = GetComponent<AudioSource>();
        }

        void Start()
        {
            StartMusic();
        }

        public void StartMusic()
        {
            _source.clip = music;
            _source.loop = true;
            _source.Play();
        }

        public void StopMusic()
        {
            _source.Stop();
        }
    }
}

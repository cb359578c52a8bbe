using UnityEngine;

namespace Game.Audio
{
    /// <summary>
    /// On the "Audio" child of the Game object: the sound effects and the music, each on a child
    /// with its own AudioSource, and the volume set in the settings (kept in the "Audio Volume"
    /// player pref).
    /// </summary>
    public class GameAudio : MonoBehaviour
    {
        float _volume = 1f;

        public SFXController sfxController { get; private set; }
        public MusicController musicController { get; private set; }

        public float settingsVolumeSlider
        {
            get { return _volume; }
            set
            {
                _volume = value;
                PlayerPrefs.SetFloat("Audio Volume", value);
                foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
                {
                    source.volume = value;
                }
            }
        }

        void Awake()
        {
            sfxController = GetComponentInChildren<SFXController>();
            musicController = GetComponentInChildren<MusicController>();
        }
    }
}

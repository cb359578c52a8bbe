/*
 * Each named method plays its own clip once, not looping, by passing it to PlaySound, which sends
 * it to the AudioSource that Awake fetches from this object.
 */
using GameData;
using UnityEngine;

namespace Game.Audio
{
    /// <summary>
    /// Plays the game's sound effects through the AudioSource beside it.
    /// </summary>
    public class SFXController : MonoBehaviour
    {
        public AudioClip uiClick;
        public AudioClip uiCommit;
        public AudioClip clickCity;
        public AudioClip clockAdvanceTime;
        public AudioClip pickUpItem;
        public AudioClip dropItem;
        public AudioClip coin;
        public AudioClip openCase;
        public AudioClip closeCase;

        AudioSource _source;

        /// <summary>
        /// Runs before Start, so the source is found before any play method is called once the
        /// scene is up.
        /// </summary>
        void Awake()
        {
            _source = GetComponent<AudioSource>();
        }

        public void PlayUIClickSFX() { PlaySound(uiClick, false, 1); }
        public void PlayUICommitSFX() { PlaySound(uiCommit, false, 1); }
        public void PlayClickCitySFX() { PlaySound(clickCity, false, 1); }
        public void PlayClockAdvanceTime() { PlaySound(clockAdvanceTime, false, 1); }
        public void PlayPickUpItem() { PlaySound(pickUpItem, false, 1); }
        public void PlayDropItem() { PlaySound(dropItem, false, 1); }
        public void PlayOpenCaseSFX() { PlaySound(openCase, false, 1); }
        public void PlayCloseCaseSFX() { PlaySound(closeCase, false, 1); }

        public void PlayCoin(MoneyValue amount) { PlaySound(coin, false, 1); }

        /// <summary>
        /// Loops the clip, or plays it count times over.
        /// </summary>
        public void PlaySound(AudioClip clip, bool loop, int count)
        {
            // A looping clip becomes the source's own clip, so it replaces the clip the source was
            // playing and plays until that source is stopped or given another clip.
            if (loop)
            {
                _source.clip = clip;
                _source.loop = true;
                _source.Play();
            }
            else
            {
                // One-shots begin together and layer over each other: a count of 3 plays the clip
                // three times at once, and a count of 0 or less plays nothing.
                for (int i = 0; i < count; i++)
                {
                    _source.PlayOneShot(clip);
                }
            }
        }
    }
}

/*
 * Connects a child slider to the game's settings volume value. Start loads the value into the
 * slider and each slider change writes it back; both do nothing while no game exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Settings.Impl
{
    public class VolumeSlider : MonoBehaviour
    {
        private Slider _slider;
       
        public void OnSliderChanged()
        {
            if (GameData.Static.game != null)
            {
                GameData.Static.game.gameAudio.settingsVolumeSlider = slider.value;
                Utils.Log("Settings Subview: Adjusting volume setting to " + GameData.Static.game.gameAudio.settingsVolumeSlider);
            }
        }

        private void Start()
        {
            if (GameData.Static.game != null)
            {
                slider.value = GameData.Static.game.gameAudio.settingsVolumeSlider;
            }
        }

        private void Update()
        {
        }

        #region Slider

        /// <summary>
        /// Looked up by the child name 'Slider' on first use and then cached, so Start and the
        /// change callbacks share one instance.
        /// </summary>
        private Slider slider
        {
            get
            {
                if (_slider == null)
                {
                    _slider = gameObject.FindChildWithName("Slider").GetComponent<Slider>();
                }
                return _slider;
            }
        }

        #endregion
    }
}

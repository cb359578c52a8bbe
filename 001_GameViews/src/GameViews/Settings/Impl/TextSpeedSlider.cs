/*
 * Holds the text-speed setting and saves every assignment to PlayerPrefs under 'Text Speed'. It
 * keeps a child slider in step: OnEnable loads the stored value into the slider, and each slider
 * change stores it back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Settings.Impl
{
    public class TextSpeedSlider : MonoBehaviour
    {
        public const string kTextSpeedPlayerPrefName = "Text Speed";

        private Slider _slider;

        /// <summary>
        /// Starts at 1.0, but OnEnable overwrites it from PlayerPrefs.
        /// </summary>
        private float _textSpeedSlider = 1.0f;
        public float textSpeedSlider
        {
            get { return _textSpeedSlider; }
            set
            {
                _textSpeedSlider = value;
                PlayerPrefs.SetFloat(kTextSpeedPlayerPrefName, _textSpeedSlider);
            }
        }

        public void OnSliderChanged()
        {
            textSpeedSlider = slider.value;
            Utils.Log("Settings Subview: Adjusting text speed setting to " + textSpeedSlider);
        }

        private void GetInitialValue()
        {
            // A missing key is first written as 1.0 by the setter. The read below then returns 1.0
            // instead of GetFloat's own fallback of 0.
            if (!PlayerPrefs.HasKey(kTextSpeedPlayerPrefName))
            {
                textSpeedSlider = 1.0f;
            }

            textSpeedSlider = PlayerPrefs.GetFloat(kTextSpeedPlayerPrefName);
        }

        private void OnEnable()
        {
            GetInitialValue();

            slider.value = textSpeedSlider;
        }

        #region Slider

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

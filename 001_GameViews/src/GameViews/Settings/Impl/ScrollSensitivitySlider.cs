/*
 * Connects a slider to PlayerPrefsReader.scrollSensitivity. Start loads the stored value into the
 * slider, and each change stores the value rounded to two decimals and updates the value label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Settings.Impl
{
    public class ScrollSensitivitySlider : MonoBehaviour
    {
        private Text _valueText;
        private Slider _slider;

        public void OnSliderValueChanged()
        {
            PlayerPrefsReader.scrollSensitivity = (float)Math.Round(_slider.value, 2);
            UpdateText();
        }

        private void Awake()
        {
            _valueText = gameObject.FindChildWithName("ValueText").GetComponent<Text>();
            _slider = gameObject.FindChildWithName("Slider").GetComponent<Slider>();

        }

        private void Start()
        {
            _slider.value = PlayerPrefsReader.scrollSensitivity;
        }

        private void UpdateText()
        {
            // Shows the raw slider value with one decimal. For example, 2.347 is stored as 2.35
            // but shown as '2.3'.
            _valueText.text = _slider.value.ToString("0.0");
        }


    }
}

/*
 * Restores saved settings when the scene starts. Awake sets QualitySettings.vSyncCount from
 * 'VSyncMode', which gives 0 when the key is missing. Unless renderSettingsOnly is set, Start
 * applies the saved invert-zoom flag to the globe camera and the saved volume to the running game.
 * The static scrollSensitivity loads its value lazily with a platform default and writes back only
 * on change.
 */
using GameData;

using UnityEngine;
using UnityEngine.UI;
using Game;
using GameViews.Settings.Impl;

// Purpose: Centralized mechanism for reading PlayerPrefs settings, for
// convenient editing during development

namespace GameViews.Settings
{
    public class PlayerPrefsReader : MonoBehaviour
    {
        public bool renderSettingsOnly;
        public InvertCameraZoomToggle invertCameraZoomToggle;

		static private float? _scrollSensitivity;

		static readonly private string scrollSensitivityPrefsKey = "Mouse Scroll Sensitivity";
		static public float scrollSensitivity
		{
			get
			{
				if (!_scrollSensitivity.HasValue)
					_scrollSensitivity = PlayerPrefs.GetFloat(scrollSensitivityPrefsKey, defaultScrollSensitivity);

				return _scrollSensitivity.Value;
			}
			set
			{
				// Reading scrollSensitivity here loads the cached value first, so assigning an
				// unchanged value never touches PlayerPrefs.
				if (value != scrollSensitivity)
				{
					_scrollSensitivity = value;
					PlayerPrefs.SetFloat(scrollSensitivityPrefsKey, value);
				}
			}
		}

        #region Unity Interface

        #pragma warning disable 0168

        private void Awake()
        {
            QualitySettings.vSyncCount = PlayerPrefs.GetInt("VSyncMode");
        }

        private void Start()
        {
            if (!renderSettingsOnly)
            {
                bool shouldInvertZoom = PlayerPrefs.GetInt(InvertCameraZoomToggle.kInvertCameraScrollZoomPlayerPrefName, 0) == 1;
                
                invertCameraZoomToggle.globeCameraControls.invertCameraZoom = shouldInvertZoom;

                if (GameData.Static.game != null)
                {
                    GameData.Static.game.gameAudio.settingsVolumeSlider = PlayerPrefs.GetFloat("Audio Volume", 1.0f);
                }
            }
        }

        #pragma warning restore 0168

		#endregion

		static private float defaultScrollSensitivity
		{
			get {
				// The default is 3.0 on the Windows editor or player and 1.0 elsewhere. It is used
				// only when no value is stored.
				if (Application.platform == RuntimePlatform.WindowsEditor ||
					Application.platform == RuntimePlatform.WindowsPlayer)
					return 3.0f;
				else
					return 1.0f;
			}
		}
    }
}

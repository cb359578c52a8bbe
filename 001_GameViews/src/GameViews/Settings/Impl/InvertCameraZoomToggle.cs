/*
 * Binds a child toggle to the globe camera's invert-zoom flag. Awake looks up the
 * GlobeCameraControls on the 'GlobeCamera' object, logs a warning if none is found, and shows the
 * current flag. A click writes the toggle into the controls, saves it to PlayerPrefs as 1 or 0 and
 * plays a click sound. Update copies the flag back into the toggle whenever the two differ, so
 * changes made elsewhere show up.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Settings.Impl
{
    public class InvertCameraZoomToggle : MonoBehaviour
    {
        public const string kInvertCameraScrollZoomPlayerPrefName = "Invert Camera Scroll Zoom";
        /// <summary>
        /// Set by Awake when a 'GlobeCamera' object exists. PlayerPrefsReader.Start also writes the
        /// saved invert flag through this field.
        /// </summary>
        [HideInInspector] public GlobeCameraControls globeCameraControls;

        private Toggle _toggle;

        public void OnInvertCameraZoomToggleClicked()
        {
            Utils.Log("Settings Subview: Toggling invert camera zoom setting");

            invertCameraValue = toggle.isOn;

            PlayerPrefs.SetInt(kInvertCameraScrollZoomPlayerPrefName, (toggle.isOn) ? 1 : 0);

            GameData.Static.game?.gameAudio.sfxController.PlayUIClickSFX();
        }

        #region unity messages

        private void Awake()
        {
            GameObject globeCameraGameObject = GameObject.Find("GlobeCamera");

            if (globeCameraGameObject != null)
            {
                globeCameraControls = GameObject.Find("GlobeCamera").GetComponent<GlobeCameraControls>();
            }
            
            if (globeCameraControls == null)
            {
                Utils.Log(Utils.LogType.Warning, this.GetFullName(".") + "has no globeCameraControls set.");
            }

            toggle.isOn = invertCameraValue;
        }

        private void Update()
        {
            if (toggle.isOn != invertCameraValue)
            {
                toggle.isOn = invertCameraValue;
            }
        }

        #endregion

        /// <summary>
        /// With no camera controls this reads as false and ignores writes, so the toggle then stays
        /// off.
        /// </summary>
        private bool invertCameraValue
        {
            get { return globeCameraControls != null ? globeCameraControls.invertCameraZoom : false; }
            set
            {
                if (globeCameraControls != null)
                {
                    globeCameraControls.invertCameraZoom = value;
                }
            }
        }

        #region Toggle

        private Toggle toggle
        {
            get
            {
                if (_toggle == null)
                {
                    _toggle = FindToggle();
                }
                return _toggle;
            }
        }

        private Toggle FindToggle()
        {
            Toggle toggle = gameObject.FindChildWithName("Toggle").GetComponent<Toggle>();
            return toggle;
        }

        #endregion
    }
}

/*
 * Keeps a child UI toggle in step with the screen's actual full-screen state and offers its value
 * as a pending graphics change. hasChanges compares the toggle with the live state. ApplyChangesTo
 * copies the toggle into a shared GraphicsSettingsData only when the two differ, and
 * DiscardPendingChanges resets the toggle. A 'GraphicsSettingsChanged' listener re-reads the live
 * state, so the toggle follows changes applied elsewhere.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Settings.Impl
{
    public class FullScreenToggle : MonoBehaviour, IApplyableGraphicsSettings
    {
        private Toggle _toggle;
        /// <summary>
        /// Kept so that OnDestroy can remove the same delegate instance that Awake registered; a
        /// new lambda would not match it.
        /// </summary>
        private EventHandler<DynamicEvent.Args> _graphicsSettingsChangedListener;

        /// <summary>
        /// The pending value, before anything is applied. ScreenResolutionSelect reads it every
        /// frame to decide which resolutions are viable.
        /// </summary>
        public bool toggleSetting
        {
            get { return toggle.isOn; }
        }

        public bool hasChanges
        {
            get { return toggle.isOn != Utils.Screen.fullScreen; }
        }

        public void ApplyChangesTo(ref GraphicsSettingsData settings)
        {
            bool isToggleOn = toggle.isOn;
            if (settings.fullScreen != isToggleOn)
            {
                Utils.Log("Settings Subview: Applying fullscreen mode change to " + isToggleOn);
                settings.fullScreen = isToggleOn;
            }
        }

        public void DiscardPendingChanges()
        {
            toggle.isOn = Utils.Screen.fullScreen;
        }

        public void OnFullScreenToggleClicked()
        {
            Utils.Log("Settings Subview: Toggling Fullscreen mode setting");
        }

        #region unity messages

        private void Awake()
        {
            SetupToggleFromActualSetting();
            _graphicsSettingsChangedListener = DynamicEvent.AddListener("GraphicsSettingsChanged",
                (src, args) =>
                {
                    SetupToggleFromActualSetting();
                });
        }

        private void OnDestroy()
        {
            DynamicEvent.RemoveListener("GraphicsSettingsChanged",
                _graphicsSettingsChangedListener);
        }

        #endregion

        private void SetupToggleFromActualSetting()
        {
            toggle.isOn = Utils.Screen.fullScreen;
        }

        #region Toggle

        /// <summary>
        /// Looked up on first use and then cached, so the child named 'Toggle' is searched for only
        /// once.
        /// </summary>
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

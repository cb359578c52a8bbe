/*
 * Lets the player step through screen resolutions with left and right arrows before applying one.
 * _selectedResolution holds the pending choice. Every frame, RefreshContents gets from
 * Utils.Screen the resolutions viable under the full-screen toggle's pending value, finds the
 * selection's neighbours in that list, and redraws the label and arrow buttons. On apply, the
 * selection is written into a shared GraphicsSettingsData. DiscardPendingChanges and the
 * 'GraphicsSettingsChanged' event both put the selection back to the live resolution.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Settings.Impl
{
    public class ScreenResolutionSelect : MonoBehaviour, IApplyableGraphicsSettings
    {
        /// <summary>
        /// Dereferenced every frame, so it needs to be assigned. Its pending toggle value, not the
        /// live screen mode, decides which resolutions can be picked.
        /// </summary>
        public FullScreenToggle fullScreenToggle;

        private Resolution _selectedResolution;
        /// <summary>
        /// The selection's neighbours in the viable list, null when the selection is at that end.
        /// They enable or disable the arrow buttons and are used by the clicks.
        /// </summary>
        private Resolution? _prevResolution;
        private Resolution? _nextResolution;

        private Text _text;
        private Button _leftButton;
        private Button _rightButton;

        private System.EventHandler<DynamicEvent.Args> _graphicsSettingsChangedListener;

        public bool hasChanges
        {
            get
            {
                Resolution currentResolution = Utils.Screen.currentResolution;
                return !Utils.Screen.ResolutionEquality(currentResolution, _selectedResolution);
            }
        }

        public void ApplyChangesTo(ref GraphicsSettingsData settings)
        {
            if (!Utils.Screen.ResolutionEquality(settings.resolution, _selectedResolution))
            {
                Utils.Log("ScreenResolutionSelect: Applying selected screen resolution change");
                settings.resolution = _selectedResolution;
            }
        }

        public void DiscardPendingChanges()
        {
            // Only the selection is reset here; the label and buttons catch up on the next Update.
            _selectedResolution = Utils.Screen.currentResolution;
        }

        #region unity messages

        private void Awake()
        {
            _text = gameObject.FindChildWithName("Text").GetComponent<Text>();
            _leftButton = gameObject.FindChildWithName("LeftArrowButton").GetComponent<Button>();
            _rightButton = gameObject.FindChildWithName("RightArrowButton").GetComponent<Button>();

            ResetSettings();

            _graphicsSettingsChangedListener = DynamicEvent.AddListener("GraphicsSettingsChanged", (src, args) =>
            {
                ResetSettings();
            });
        }

        private void OnDestroy()
        {
            DynamicEvent.RemoveListener("GraphicsSettingsChanged", _graphicsSettingsChangedListener);
        }

        #endregion

        private void ResetSettings()
        {
            _selectedResolution = Utils.Screen.currentResolution;
            RefreshContents();
        }

        /// <summary>
        /// Refreshing every frame lets a change of the full-screen toggle alter the viable list,
        /// and so the arrows, at once.
        /// </summary>
        private void Update()
        {
            RefreshContents();
        }

        private void RefreshContents()
        {
            CalculateRelevantResolutions();
            UpdateText();
            UpdateButtons();
        }

        private void CalculateRelevantResolutions()
        {
            bool fullScreen = fullScreenToggle.toggleSetting;
            IList<Resolution> viableResolutions = Utils.Screen.ViableResolutionsWhenFullscreenIs(fullScreen);
            _prevResolution = Utils.Screen.PreviousResolutionThanGivenInList(_selectedResolution, viableResolutions);
            _nextResolution = Utils.Screen.NextResolutionThanGivenInList(_selectedResolution, viableResolutions);
        }

        private void UpdateText()
        {
            bool atCurrentResolution = !hasChanges;

            // For example, with 1920x1080 selected and also live, the label reads 'RESOLUTION' and
            // then '1920x1080 (CURRENT)' on the next line.
            string newText = "RESOLUTION\n" +
                             _selectedResolution.width.ToString() + "x" + _selectedResolution.height.ToString() +
                             (atCurrentResolution ? " (CURRENT)" : string.Empty);

            _text.text = newText;
        }

        private void UpdateButtons()
        {
            _leftButton.interactable = _prevResolution.HasValue;
            _rightButton.interactable = _nextResolution.HasValue;
        }

        public void OnLeftArrowClicked()
        {
            Utils.Log("ScreenResolutionSelect: Left Arrow Clicked");
            GameData.Static.game?.gameAudio.sfxController.PlayUIClickSFX();

            // The arrow uses the neighbour computed on the last refresh. With no neighbour, the
            // selection stays and only a log line is written.
            if (_prevResolution.HasValue)
            {
                Utils.Log("Setting selected resolution to lower resolution.");
                _selectedResolution = _prevResolution.Value;
            }
            else
            {
                Utils.Log("No viable lower resolutions available");
            }
        }

        public void OnRightArrowClicked()
        {
            Utils.Log("ScreenResolutionSelect: Right Arrow Clicked");
            GameData.Static.game?.gameAudio.sfxController.PlayUIClickSFX();

            // Works the same as the left arrow, but steps to the next entry in the viable list.
            if (_nextResolution != null)
            {
                Utils.Log("Setting resolution to higher resolution.");
                _selectedResolution = _nextResolution.Value;
            }
            else
            {
                Utils.Log("No viable higher resolutions available");
            }
        }
    }
}

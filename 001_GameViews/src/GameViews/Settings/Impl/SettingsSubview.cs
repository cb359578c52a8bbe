/*
 * Shows and hides the settings panel. The panel counts as shown only when its GameObject is active
 * and its CanvasGroup alpha is exactly 1. Show and Hide both ask the ApplyGraphicsChanges
 * component under the Apply button to discard pending changes, so the panel reopens on the live
 * settings. Awake finds that component and deactivates the panel when it is not shown.
 */
using UnityEngine;

// Purpose: A subview within the main Settings view, containing various 
// application settings.

namespace GameViews.Settings.Impl
{
    public class SettingsSubview : MonoBehaviour
    {
        private CanvasGroup _canvasGroup;
        private ApplyGraphicsChanges _applyGraphicsChanges;

        public bool isShown
        {
            get { return gameObject.activeSelf && canvasGroup.alpha == 1; }
        }

        public void Show()
        {
            if (!isShown)
            {
                Utils.Log("Showing settings subview.");
                // Alpha is set before activating because activation can run Awake for the first
                // time. Awake deactivates the panel again unless alpha already reads 1, and it
                // also fills _applyGraphicsChanges before the discard call below.
                canvasGroup.alpha = 1;
                gameObject.SetActive(true);
                _applyGraphicsChanges.DiscardPendingChanges();
            }
        }

        public void Hide()
        {
            if (isShown)
            {
                Utils.Log("Hiding settings subview.");
                gameObject.SetActive(false);
                canvasGroup.alpha = 0;
                _applyGraphicsChanges.DiscardPendingChanges();
            }
        }

        // Called by UI
        public void OnCloseClicked()
        {
            Utils.Log("Settings Subview close button clicked");

            GameData.Static.game?.gameAudio.sfxController.PlayUIClickSFX();

            Hide();
        }

        #region Unity Interface

        private void Awake()
        {
            _applyGraphicsChanges = gameObject.FindChildWithName("ScrollContents").FindChildWithName("Contents")
                .FindChildWithName("ApplyButton").GetComponent<ApplyGraphicsChanges>();
            if (!isShown)
            {
                gameObject.SetActive(false);
            }
        }

        #endregion

        #region Private Variables

        private CanvasGroup canvasGroup
        {
            get
            {
                if (_canvasGroup == null)
                {
                    _canvasGroup = GetComponent<CanvasGroup>();
                }
                return _canvasGroup;
            }
        }

        #endregion
    }
}

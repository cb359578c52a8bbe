/*
 * Lets the player pick a vSync count with arrow buttons before applying it. _vSyncModeSetting
 * holds the pending value, which starts from and is reset to QualitySettings.vSyncCount. The label
 * is redrawn every frame. ApplyChangesTo copies the value into the shared GraphicsSettingsData,
 * with a commit sound, only when it differs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Settings.Impl
{
    public class VSyncSettingSelect : MonoBehaviour, IApplyableGraphicsSettings
    {
        private int _vSyncModeSetting;

        private Text _text;

        public bool hasChanges
        {
            get { return _vSyncModeSetting != QualitySettings.vSyncCount; }
        }

        public void ApplyChangesTo(ref GraphicsSettingsData settings)
        {
            if (settings.vSyncMode != _vSyncModeSetting)
            {
                Utils.Log("VSyncSettingSelect: Applying selected VSync mode change.");

                GameData.Static.game?.gameAudio.sfxController.PlayUICommitSFX();

                settings.vSyncMode = _vSyncModeSetting;
            }
        }

        public void DiscardPendingChanges()
        {
            _vSyncModeSetting = QualitySettings.vSyncCount;
        }

        #region unity messages

        private void Awake()
        {
            _text = gameObject.FindChildWithName("Text").GetComponent<Text>();

            _vSyncModeSetting = QualitySettings.vSyncCount;
            UpdateText();
        }

        /// <summary>
        /// The per-frame redraw is what shows arrow clicks and discards, since they do not update
        /// the label themselves.
        /// </summary>
        private void Update()
        {
            UpdateText();
        }

        #endregion

        private void UpdateText()
        {
            string newText = "VSYNC ";
            // Only 0, 1 and 2 have names; any other value leaves just the 'VSYNC ' prefix.
            switch (_vSyncModeSetting)
            {
                case 0: newText += "OFF"; break;
                case 1: newText += "EVERY VBLANK"; break;
                case 2: newText += "EVERY OTHER VBLANK"; break;
                default: break;
            }

            _text.text = newText;
        }

        #region UI Interface

        public void OnClickLeftArrow()
        {
            OffsetSetting(-1);
            GameData.Static.game?.gameAudio.sfxController.PlayUIClickSFX();
        }

        public void OnClickRightArrow()
        {
            OffsetSetting(1);
            GameData.Static.game?.gameAudio.sfxController.PlayUIClickSFX();
        }

        #endregion

        /// <summary>
        /// The stepped value goes through Utils.Maths.Wrap with bounds 0 and 3 before it is stored;
        /// nothing else limits the range.
        /// </summary>
        private void OffsetSetting(int offset)
        {
            _vSyncModeSetting = Utils.Maths.Wrap(_vSyncModeSetting + offset, 0, 3);
        }
    }
}

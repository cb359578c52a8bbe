/*
 * Test helper that shows the settings cog and the settings view as soon as the scene starts.
 */
using UnityEngine;

namespace GameViews.Settings.Test
{
    public class ShowOnStart : MonoBehaviour
    {
        public SettingsView settingsView;
        private void Start()
        {
            settingsView.showSettingsCog = true;
            settingsView.isShown = true;
        }
    }
}

/*
 * Collects the resolution, full-screen flag and vSync count that the settings widgets write into
 * by ref. It reports whether applying them would change the screen mode or
 * QualitySettings.vSyncCount.
 */
using UnityEngine;

namespace GameViews.Settings.Impl
{
    public struct GraphicsSettingsData
    {
        public Resolution resolution;
        public bool fullScreen;
        public int vSyncMode;

        public bool needsResolutionChange
        {
            get { return !Utils.Screen.ResolutionEquality(resolution, Utils.Screen.currentResolution) ||
                        fullScreen != Utils.Screen.fullScreen; }
        }

        public bool needsVSyncChange
        {
            get { return vSyncMode != QualitySettings.vSyncCount; }
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Utils
{
    /// <summary>
    /// Screen mode and resolution. A resolution is ordered by width, then height; the refresh rate
    /// is not considered.
    /// </summary>
    public static class Screen
    {
        public static bool fullScreen
        {
            get { return UnityEngine.Screen.fullScreen; }
        }

        /// <summary>
        /// The resolution the game is showing at: the display's in full screen, the window's
        /// otherwise.
        /// </summary>
        public static Resolution currentResolution
        {
            get
            {
                if (UnityEngine.Screen.fullScreen)
                    return UnityEngine.Screen.currentResolution;
                var resolution = new Resolution();
                resolution.width = UnityEngine.Screen.width;
                resolution.height = UnityEngine.Screen.height;
                return resolution;
            }
        }

        public static void SetResolution(Resolution resolution, bool fullScreen)
        {
            UnityEngine.Screen.SetResolution(resolution.width, resolution.height, fullScreen);
        }

        public static bool ResolutionEquality(Resolution a, Resolution b)
        {
            return a.width == b.width && a.height == b.height;
        }

        /// <summary>
        /// The display's resolutions, smallest first; a window must also fit on the display.
        /// </summary>
        public static IList<Resolution> ViableResolutionsWhenFullscreenIs(bool fullScreen)
        {
            Resolution display = UnityEngine.Screen.currentResolution;
            return UnityEngine.Screen.resolutions
                .Where(r => fullScreen || (r.width <= display.width && r.height <= display.height))
                .GroupBy(r => new { r.width, r.height }).Select(group => group.First())
                .OrderBy(r => r.width).ThenBy(r => r.height)
                .ToList();
        }

        /// <summary>The largest resolution in the list below the given one, or null.</summary>
        public static Resolution? PreviousResolutionThanGivenInList(Resolution resolution, IList<Resolution> resolutions)
        {
            Resolution? result = null;
            foreach (Resolution candidate in resolutions)
            {
                if (Compare(candidate, resolution) < 0 && (!result.HasValue || Compare(candidate, result.Value) > 0))
                    result = candidate;
            }
            return result;
        }

        /// <summary>The smallest resolution in the list above the given one, or null.</summary>
        public static Resolution? NextResolutionThanGivenInList(Resolution resolution, IList<Resolution> resolutions)
        {
            Resolution? result = null;
            foreach (Resolution candidate in resolutions)
            {
                if (Compare(candidate, resolution) > 0 && (!result.HasValue || Compare(candidate, result.Value) < 0))
                    result = candidate;
            }
            return result;
        }

        static int Compare(Resolution a, Resolution b)
        {
            return a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height);
        }
    }
}

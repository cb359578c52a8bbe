/*
 * Describes one gradient layer (its usage, gradient map, target opacity and blend time) and checks
 * that the values are usable.
 */
using UnityEngine;

namespace GameViews.Globe
{
	public class GradientLayerInfo
	{
		public string layerUsageName = string.Empty;
		public string gradientMapName = "default";
		public float desiredOpacity = 1f;
		public float desiredOpacityBlendTime = 1f;

        public bool GetIsValid()
        {
            var isValid = !string.IsNullOrEmpty(layerUsageName);
            isValid = isValid && !string.IsNullOrEmpty(gradientMapName);
            // Both bounds are inclusive, so opacities of 0 and 1 pass; a blend time of exactly
            // zero also passes.
            isValid = isValid && 0.0f <= desiredOpacity && desiredOpacity <= 1.0f;
            isValid = isValid && desiredOpacityBlendTime >= 0.0f;

            return isValid;
        }
	}
}

using UnityEngine;

namespace GameViews.Globe
{
	/// <summary>
	/// The globe's colour gradients, in layers by usage (as GradientMap has them).
	/// </summary>
	public interface IGradientMap
	{
		Texture currentGradient { get; }
		string GradientNameForUsage(string layerUsageName);
		bool AddLayer(GradientLayerInfo layerInfo);
		bool RemoveLayerWithUsage(string layerUsageName, float fadeTime);
	}
}

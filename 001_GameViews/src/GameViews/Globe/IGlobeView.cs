using UnityEngine;

namespace GameViews.Globe
{
	/// <summary>
	/// The globe (as GlobeView is); its transform is the globe's "3D" object, a sphere of radius 1.
	/// </summary>
	public interface IGlobeView
	{
		Transform transform { get; }
		ICityManager cityManager { get; }
		IJourneyManager journeyManager { get; }
		IMultiplayerManager multiplayerManager { get; }
		IGradientMap gradientMap { get; }
		PlayerDot player { get; }
		bool show2DLayer { get; set; }
	}
}

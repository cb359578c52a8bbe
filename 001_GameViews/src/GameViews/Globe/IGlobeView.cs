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
		SphereCollider earthSphere { get; }
		Canvas uiCanvas { get; }
		bool show2DLayer { get; set; }
		bool showMultiplayerLayer { get; set; }
		bool showMultiplayerGhosts { get; set; }
		bool showLocalPlayerIncidentBreadcrumbTrail { get; set; }
		Vector3 WorldPositionToUIPosition(Vector3 worldPosition);
		bool ShouldShowOverlayWithEarthNormal(Vector3 testNormal);
		bool IsNormalOnThisSideOfWorld(Vector3 testNormal);
	}
}

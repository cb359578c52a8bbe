/*
 * Shared string event names for the globe camera's zoom-in, zoom-out, travel-tracking and
 * user-interaction notifications; each value repeats its constant name without the kEvent_ prefix,
 * so senders and listeners compare against one definition.
 */
namespace Game
{
	public static class GlobeCameraConstants
	{
		public const string kEvent_CameraWillZoomInOnObject = "CameraWillZoomInOnObject";
		public const string kEvent_CameraWillZoomOutFromObject = "CameraWillZoomOutFromObject";
		public const string kEvent_CameraDidZoomInOnObject = "CameraDidZoomInOnObject";
		public const string kEvent_CameraDidZoomOutFromObject = "CameraDidZoomOutFromObject";
		public const string kEvent_CameraWillTravelTrackObject = "CameraWillTravelTrackObject";
		public const string kEvent_CameraLostTravelTracking = "CameraLostTravelTracking";
		public const string kEvent_UserInteractedWithGlobeCamera = "UserInteractedWithGlobeCamera";
	}
}

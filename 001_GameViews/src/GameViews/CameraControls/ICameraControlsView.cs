namespace GameViews.CameraControls
{
	public interface ICameraControlsView : IShowHideViewUsingAnimatorBase
	{
		/// <summary>
		/// When set, the speed returns to normal once the view is next fully shown.
		/// </summary>
		bool resetSpeedOnFullyShown { get; set; }
	}
}

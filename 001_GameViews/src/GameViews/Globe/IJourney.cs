using GameResources.MapData;

namespace GameViews.Globe
{
	/// <summary>
	/// A journey's line on the globe.
	/// </summary>
	public interface IJourney
	{
		IJourneyInfo journeyInfo { get; }
	}
}

/*
 * Show-hide view whose journey is set before Show, as Icon.PlanOrDepart does.
 */
using GameResources.MapData;

namespace GameViews.Departure
{
	public interface IDepartureView : IShowHideView
	{
		IJourneyInfo journey { get; set; }
	}
}

/*
 * A show/hide screen opened in share or game-complete mode, whose button can be hidden.
 */
namespace GameViews.Overview
{
	public interface IOverviewView : IShowHideView
	{
		bool showOverviewButton { get; set; }
		void OpenInShareMode();
		void OpenInGameCompleteMode();
	}
}

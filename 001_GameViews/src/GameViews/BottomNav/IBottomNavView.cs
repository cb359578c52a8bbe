/*
 * A shown-or-hidden view whose Fogg panel view can be read and replaced.
 */
namespace GameViews.BottomNav
{
	public interface IBottomNavView : IShowHideView
	{
		IFoggPanelView foggPanelView { get; set; }
	}
}

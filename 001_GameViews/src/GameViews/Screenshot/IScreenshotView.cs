/*
 * A show/hide screen that takes a screenshot and displays it, with a button that can be hidden.
 */
namespace GameViews.Screenshot
{
	public interface IScreenshotView : IShowHideView
	{
		bool showScreenshotButton { get; set; }
		void TakeScreenshotAndDisplay();
	}
}

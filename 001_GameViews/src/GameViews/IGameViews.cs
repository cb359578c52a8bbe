/*
 * Gives the rest of the game one place to reach each screen through its interface, so callers work
 * with what a screen can do rather than with its component. Every member is read-only, so callers
 * can use the screens but not swap them.
 */
using GameViews.BottomNav;
using GameViews.Cloud;
using GameViews.Converse;
using GameViews.Departure;
using GameViews.FullScreenQuestion;
using GameViews.Globe;
using GameViews.InfoCard;
using GameViews.Intro;
using GameViews.LargeTitle;
using GameViews.Market;
using GameViews.Overview;
using GameViews.Settings;
using GameViews.Credits;
using GameViews.Story;
using GameViews.UIBackground;
using GameViews.CameraControls;
using GameViews.Tooltip;
using GameViews.Screenshot;
using static Utils.Debug.Views;

namespace GameViews
{
	/// <summary>
	/// The game's screens (as GameViews finds them); a screen that was not found is null.
	/// </summary>
	public interface IGameViews
	{
		IBottomNavView bottomNavView { get; }
		/// <summary>
		/// The clock and the fade-out have no interface of their own, so callers can only show and
		/// hide them.
		/// </summary>
		IShowHideView clockView { get; }
		ICloudView cloudView { get; }
		IConversationView converseView { get; }
		IDepartureView departureView { get; }
		IShowHideView fadeOutView { get; }
		IFullScreenQuestionView fullScreenQuestionView { get; }
		IGlobeView globeView { get; }
		IInfoCardsView infoCardView { get; }
		IIntroView introView { get; }
		ILargeTitleView largeTitleView { get; }
		ISettingsView settingsView { get; }
		ICreditsView creditsView { get; }
		IMarketAndLuggageView marketAndLuggageView { get; }
		IOverviewView overviewView { get; }
		IStoryView storyView { get; }
		IUIBackgroundView uiBackgroundView { get; }
		ICameraControlsView cameraControlsView { get; }
		ITooltipManagerView tooltipManagerView { get; }
		IScreenshotView screenshotView { get; }
		IDebugViewController debugViewController { get; }
	}
}

/*
 * Static shortcuts to the views of the currently registered GameViews. Each property reads
 * GameViews.instance again and yields null when no instance is registered. A registered instance
 * can still give null for a view whose lookup failed in OnEnable.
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
	public static class Static
	{
		/// <summary>
		/// This is resolved on every access and never cached, so it follows the GameViews component
		/// being enabled and disabled.
		/// </summary>
		public static IGameViews gameViews { get { return GameViews.instance; } }
		/// <summary>
		/// Every property below uses the same pattern: instance is read once for the null check and
		/// again for the member.
		/// </summary>
		public static IBottomNavView bottomNavView { get { return gameViews != null ? gameViews.bottomNavView : null; } }
		public static IShowHideView clockView { get { return gameViews != null ? gameViews.clockView : null; } }
		public static ICloudView cloudView { get { return gameViews != null ? gameViews.cloudView : null; } }
		public static IConversationView converseView { get { return gameViews != null ? gameViews.converseView : null; } }
		public static IDepartureView departureView { get { return gameViews != null ? gameViews.departureView : null; } }
		public static IShowHideView fadeOutView { get { return gameViews != null ? gameViews.fadeOutView : null; } }
		public static IFullScreenQuestionView fullScreenQuestionView { get { return gameViews != null ? gameViews.fullScreenQuestionView : null; } }
		public static IGlobeView globeView { get { return gameViews != null ? gameViews.globeView : null; } }
		public static IInfoCardsView infoCardView { get { return gameViews != null ? gameViews.infoCardView : null; } }
		public static IIntroView introView { get { return gameViews != null ? gameViews.introView : null; } }
		public static ILargeTitleView largeTitleView { get { return gameViews != null ? gameViews.largeTitleView : null; } }
		public static ISettingsView settingsView { get { return gameViews != null ? gameViews.settingsView : null; } }
		public static ICreditsView creditsView { get { return gameViews != null ? gameViews.creditsView : null; } }
		public static IMarketAndLuggageView marketAndLuggageView { get { return gameViews != null ? gameViews.marketAndLuggageView : null; } }
		public static IOverviewView overviewView { get { return gameViews != null ? gameViews.overviewView : null; } }
		public static IStoryView storyView { get { return gameViews != null ? gameViews.storyView : null; } }
		public static IUIBackgroundView uiBackgroundView { get { return gameViews != null ? gameViews.uiBackgroundView : null; } }
		public static ICameraControlsView cameraControlsView { get { return gameViews != null ? gameViews.cameraControlsView : null; } }
		public static ITooltipManagerView tooltipManagerView { get { return gameViews != null ? gameViews.tooltipManagerView : null; } }
		public static IScreenshotView screenshotView { get { return gameViews != null ? gameViews.screenshotView : null; } }
		/// <summary>
		/// In non-debug builds this is null even when an instance is registered, because OnEnable
		/// skips this lookup.
		/// </summary>
		public static IDebugViewController debugViewController { get { return gameViews != null ? gameViews.debugViewController : null; } }
	}
}

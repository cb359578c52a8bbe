/*
 * Finds each game view once, when this component is enabled, and exposes the views through
 * read-only properties. To find a view it walks named child GameObjects under this object and
 * takes the component that implements the wanted interface. OnEnable registers this component in
 * the static _instance slot and fills the fields. OnDisable clears that slot, if it still points
 * here, and nulls the fields. Static reads every view through instance, so views are reachable
 * from there while this component is enabled. FindView returns null when a child path cannot be
 * walked, so such a view stays null instead of raising an error.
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

using UnityEngine;

namespace GameViews
{
	/// <summary>
	/// The properties hand the views out by interface. ClockView, GlobeView, InfoCardsView and
	/// IntroView are stored as their concrete types.
	/// </summary>
	public class GameViews : MonoBehaviour, IGameViews
	{
		private IBottomNavView 			_bottomNavView;
		private ClockView 				_clockView;
		private ICloudView				_cloudView;
		private IConversationView		_conversationView;
		private IDepartureView			_departureView;
		private IShowHideView			_fadeOutView;
		private IFullScreenQuestionView	_fullScreenQuestionView;
		private GlobeView				_globeView;
		private InfoCardsView			_infoCardView;
		private IntroView				_introView;
		private ILargeTitleView				_largeTitleView;
		private IMarketAndLuggageView	_marketAndLuggageView;
		private IOverviewView			_overviewView;
		private ISettingsView			_settingsView;
		private ICreditsView			_creditsView;
		private IStoryView				_storyView;
		private IUIBackgroundView		_uiBackgroundView;
		private ICameraControlsView		_cameraControlsView;
		private ITooltipManagerView		_tooltipManagerView;
		private IScreenshotView			_screenshotView;
		private IDebugViewController	_debugViewController;

		/// <summary>
		/// The shared slot for the active instance, set in OnEnable and cleared in OnDisable.
		/// </summary>
		private static WeakReference<GameViews> _instance = new WeakReference<GameViews>();
		/// <summary>
		/// Returns whatever the slot holds, which is null once the registered instance has been
		/// disabled.
		/// </summary>
		public static IGameViews instance { get { return _instance.Target; } }

		public IBottomNavView bottomNavView
		{
			get
			{
				return _bottomNavView;
			}
		}

		public IShowHideView clockView
		{
			get
			{
				return _clockView;
			}
		}

		public ICloudView cloudView
		{
			get
			{
				return _cloudView;
			}
		}

		public IConversationView converseView
		{
			get
			{
				return _conversationView;
			}
		}

		public IDepartureView departureView
		{
			get
			{
				return _departureView;
			}
		}

		public IShowHideView fadeOutView
		{
			get
			{
				return _fadeOutView;
			}
		}

		public IFullScreenQuestionView fullScreenQuestionView
		{
			get
			{
				return _fullScreenQuestionView;
			}
		}

		public IGlobeView globeView
		{
			get
			{
				return _globeView;
			}
		}

		public IInfoCardsView infoCardView
		{
			get
			{
				return _infoCardView;
			}
		}

		public IIntroView introView
		{
			get
			{
				return _introView;
			}
		}

		public ILargeTitleView largeTitleView
		{
			get
			{
				return _largeTitleView;
			}
		}

		public ISettingsView settingsView
		{
			get
			{
				return _settingsView;
			}
		}

		public ICreditsView creditsView
		{
			get
			{
				return _creditsView;
			}
		}

		public IMarketAndLuggageView marketAndLuggageView
		{
			get
			{
				return _marketAndLuggageView;
			}
		}

		public IOverviewView overviewView
		{
			get
			{
				return _overviewView;
			}
		}

		public IStoryView storyView
		{
			get
			{
				return _storyView;
			}
		}

		public IUIBackgroundView uiBackgroundView
		{
			get
			{
				return _uiBackgroundView;
			}
		}

		public ICameraControlsView cameraControlsView
		{
			get
			{
				return _cameraControlsView;
			}
		}

		public ITooltipManagerView tooltipManagerView
		{
			get
			{
				return _tooltipManagerView;
			}
		}

		public IScreenshotView screenshotView
		{
			get
			{
				return _screenshotView;
			}
		}

		public IDebugViewController debugViewController
		{
			get
			{
				return _debugViewController;
			}
		}

		void OnEnable()
		{
			// The most recently enabled GameViews takes the slot, replacing any earlier one.
			_instance.Target = this;

			_bottomNavView = FindView<IBottomNavView>("BottomNavView");
			_clockView = FindView<ClockView>("ClockView");
			_cloudView = FindView<ICloudView>("CloudView");
			_conversationView = FindView<IConversationView>("ConversationView");
			_departureView = FindView<IDepartureView>("DepartureView");
			_fadeOutView = FindView<IShowHideView>("FadeOutView");
			_fullScreenQuestionView = FindView<IFullScreenQuestionView>("FullScreenQuestionView");
			_globeView = FindView<GlobeView>("GlobeView");
			_infoCardView = FindView<InfoCardsView>("InfoCardView");
			_introView = FindView<IntroView>("IntroView");
			_largeTitleView = FindView<ILargeTitleView>("LargeTitleView");
			// This two-name path first finds a child named MarketAndLuggageView of this object,
			// then a child of the same name under that one. The overview, settings and screenshot
			// views are found the same way.
			_marketAndLuggageView = FindView<IMarketAndLuggageView>(new string[] { "MarketAndLuggageView", "MarketAndLuggageView" });
			_overviewView = FindView<IOverviewView>(new string[] { "OverviewView", "OverviewView" });
			_settingsView = FindView<ISettingsView>(new string[] { "SettingsView", "SettingsView" });
			_creditsView = FindView<ICreditsView>("CreditsView");
			_storyView = FindView<IStoryView>("StoryView");
			_uiBackgroundView = FindView<IUIBackgroundView>("UIBackgroundView");
			_cameraControlsView = FindView<ICameraControlsView>("CameraControlsView");
			_tooltipManagerView = FindView<ITooltipManagerView>("TooltipManagerView");
			_screenshotView = FindView<IScreenshotView>(new string[] { "ScreenshotView", "ScreenshotView" });

			// Only looked up in debug builds; otherwise debugViewController stays null.
			if(Debug.isDebugBuild)
				_debugViewController = FindView<IDebugViewController>("DebugViews");
		}

		void OnDisable()
		{
			// The guard stops a GameViews that was already replaced from clearing the newer
			// registration.
			if(_instance.Target == this)
				_instance.Target = null;

			// While disabled, the properties return null; OnEnable repeats the lookups.
			_bottomNavView = null;
			_clockView = null;
			_cloudView = null;
			_conversationView = null;
			_departureView = null;
			_fadeOutView = null;
			_fullScreenQuestionView = null;
			_globeView = null;
			_infoCardView = null;
			_introView = null;
			_largeTitleView = null;
			_marketAndLuggageView = null;
			_overviewView = null;
			_settingsView = null;
			_creditsView = null;
			_storyView = null;
			_uiBackgroundView = null;
			_cameraControlsView = null;
			_tooltipManagerView = null;
			_screenshotView = null;
		}

		/// <summary>
		/// Wraps the single name in a one-element path.
		/// </summary>
		private ViewType FindView<ViewType>(string viewName) where ViewType : class
		{
			return FindView<ViewType>(new string[] { viewName });
		}

		/// <summary>
		/// Walks viewPath one name at a time from this GameObject, then returns the component on
		/// the last object found that implements ViewType, or null. For example, ["A", "A"] finds
		/// child A of this object, then child A of that one.
		/// </summary>
		private ViewType FindView<ViewType>(string[] viewPath) where ViewType : class
		{
			GameObject v = gameObject;

			foreach(string childName in viewPath)
			{
				// The null check runs before each step, so a miss is logged only while names
				// remain; a miss on the last name just returns null.
				if(v != null)
				{
					v = v.FindChildWithName(childName);
				}
				else
				{
					Utils.Log("GameViews could not find GameObject: " + string.Join("/", viewPath));
					break;
				}
			}

			if(v != null)
				return v.GetComponentWhichImplements<ViewType>();
			
			return null;
		}
	}
}

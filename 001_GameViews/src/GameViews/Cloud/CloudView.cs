/*
 * Shows a cloud and icon overlay on the globe. While shown, each update chooses a menu mode (city,
 * travel or hidden) from the player's state and the globe camera's target. The icon list is
 * rebuilt when the mode changes, or when one of the listed player or clock events has marked the
 * menu dirty. Show state is forwarded to the clouds, icons and transport image children, and the
 * overlay's alpha is the largest of theirs. The transport image is also told the most recent
 * transport type and whether the player is moving.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;
using Game.Player;
using GameViews.Globe;
using GameData;

namespace GameViews.Cloud
{
public class CloudView : ShowHideViewBase, ICloudView
{
	/// <summary>
	/// Slowing the clouds also cuts the transport image amplitude to a tenth.
	/// </summary>
	public bool slowDownAnimation
	{
		get { return _clouds.slowDrift; }
		set
		{
			_clouds.slowDrift = value;
			_transportImage.amplitudeMultiplier = value ? 0.1f : 1f;
		}
	}

	MenuMode _menuMode = MenuMode.Hidden;
	public MenuMode mode
	{
		get { return _menuMode; }
	}

	/// <summary>
	/// One delegate instance is kept so that OnDestroy can remove exactly what Awake added for each
	/// event name.
	/// </summary>
	System.EventHandler<DynamicEvent.Args> _menuDirtyEventHandler;

	Clouds _clouds;
	CloudViewIcons _icons;
	TransportImage _transportImage;

	private static readonly string[] _menuDirtyEvents = new string[]
	{
		"PlayerChangedState",
		"PlayerPassingNightInCity",
		"PlayerFinishedNightInCity",
		"PlayerFinishedIntermediateJourneyTimeSegment",
		"PlayerJourneyTimeSegmentContinued",
		"PlayerArrivedAtCity",
		"PlayerSkippedClock",
		"ClockHourPassed",
		"VisitedFirstMarket",
		"PlayerExploredCurrentCity"
	};

	/// <summary>
	/// Set by any listed event and consumed by SetMenuMode on the next rebuild.
	/// </summary>
	bool _menuDirtyEventReceived = false;

	string _transportDisplayTitle;
	public string transportDisplayTitle
	{
		get { return _transportDisplayTitle; }
	}

	public override float GetShownAlpha()
	{
		return Mathf.Max(_clouds.GetShownAlpha(), _icons.GetShownAlpha(), _transportImage.GetShownAlpha());
	}

	protected override void OnShownValueChanged()
	{
		_clouds.isShown = isShown;
		_icons.isShown = isShown;
		_transportImage.isShown = isShown;
	}

	void Awake()
	{
		GameObject cloudsCanvas = gameObject.FindChildWithName("CloudsCanvas");
		GameObject clouds = cloudsCanvas.FindChildWithName("Clouds");
		_clouds = clouds.GetComponentWhichImplements<Clouds>();
		GameObject transportImage = cloudsCanvas.FindChildWithName("TransportImage");
		_transportImage = transportImage.GetComponent<TransportImage>();

		GameObject iconsCanvas = gameObject.FindChildWithName("IconsCanvas");
		GameObject icons = iconsCanvas.FindChildWithName("Icons");
		_icons = icons.GetComponentWhichImplements<CloudViewIcons>();

		_menuDirtyEventHandler = (object source, DynamicEvent.Args args) => { OnMenuDirtyEvent();};
		foreach (string eventName in _menuDirtyEvents)
		{
			DynamicEvent.AddListener(eventName, _menuDirtyEventHandler);
		}

	}
	void OnDestroy()
	{
		foreach (string eventName in _menuDirtyEvents)
		{
			DynamicEvent.RemoveListener(eventName, _menuDirtyEventHandler);
		}
	}
	void Start()
	{
		// The overlay starts hidden whatever its scene state.
		this.isShown = false;
	}

	void OnMenuDirtyEvent()
	{
		_menuDirtyEventReceived = true;
	}

	/// <summary>
	/// Refresh runs only while shown, so a dirty flag raised while hidden waits for the next shown
	/// update.
	/// </summary>
	protected override void OnViewUpdate ()
	{
		if (this.isShown)
		{
			RefreshVisibleMenu();
		}
	}

	bool shouldShowIcons
	{
		get
		{
			bool shouldShowIcons = true;
			shouldShowIcons = shouldShowIcons && (marketView == null || !marketView.isVisible);
			return shouldShowIcons;
		}
	}
	
	void RefreshVisibleMenu()
	{
		MenuMode menuMode = MenuMode.Hidden;

		GameObject cameraTargetObject = game.globeCameraControls.targetObject;
		// The camera target is classified by which components its GameObject implements.
		bool cameraTargetIsPlayer = ( cameraTargetObject != null && cameraTargetObject.GetComponentWhichImplements<Globe.PlayerDot>() != null );
		Globe.ICity cameraTargetCity = (cameraTargetObject != null) ? cameraTargetObject.GetComponentWhichImplements<Globe.ICity>() : null;
		bool cameraTargetIsCity = cameraTargetCity != null;

		// Being in a city counts only when no night is active or the player is back in London.
		// Travelling counts only while the camera follows the player dot.
		bool playerIsInCity = ( player.state == PlayerState.City && (!player.nightActive || player.backInLondon) );
		bool playerIsTravelling = ( player.state == PlayerState.Travelling && cameraTargetIsPlayer );
		
		if (shouldShowIcons)
		{
			if (playerIsInCity)
			{
				// City mode requires the camera to be on the player's current city, matched by
				// name.
				if (cameraTargetIsCity && cameraTargetCity.cityInfo.name == player.currentCity.name)
				{
					menuMode = MenuMode.City;
				}
			}
			else if (playerIsTravelling && player.allowJourneyUI)
			{
				menuMode = MenuMode.Travel;
			}
		}
		
		SetMenuMode (menuMode);

		// The title changes only while the camera targets the player; otherwise it keeps its last
		// value. It becomes null when there is no active journey.
		string type = player.mostRecentTransportType;
		if (cameraTargetIsPlayer)
		{
			_transportDisplayTitle = (player.activeJourney != null) ? player.activeJourney.transportTitle.ToUpper() : null;
		}

		_transportImage.stationary = !playerIsTravelling;
		_transportImage.transportName = type;
	}

	Icon _bankIcon = null;
	Icon _planIcon = null;

	/// <summary>
	/// A mode change rebuilds with fades. A dirty event with an unchanged mode rebuilds with
	/// skipFade set, so the icons are replaced in place. With neither, nothing changes and any icon
	/// references stay as they are.
	/// </summary>
	void SetMenuMode(MenuMode newMenuMode)
	{
		bool skipFade = _menuDirtyEventReceived && newMenuMode == _menuMode;

		if (newMenuMode != _menuMode || skipFade)
		{
			_menuDirtyEventReceived = false;

			_icons.ClearIcons(skipFade);

			_bankIcon = null;
			_planIcon = null;

			_menuMode = newMenuMode;

			if (_menuMode == MenuMode.City)
			{
				AddCityMenuItems(skipFade);
			}
			else if (_menuMode == MenuMode.Travel)
			{
				AddTravelMenuItems(skipFade);
			}
		}
	}

	/// <summary>
	/// Adds icons in a fixed order: market or pack, bank or beg, an explore variant or a stay, then
	/// plan or depart. One layout pass follows.
	/// </summary>
	void AddCityMenuItems(bool skipFade)		
	{
		GameResources.MapData.ICityInfo city = player.currentCity;
		Utils.Time time = gameData.clock.currentTime;
		Utils.Time timeOfDay = time.hoursPart;

		bool isLondon = city.isLondon;
		// The first day is day 1 or earlier in London. It renames the market icon to "pack" and
		// the explore icon to "begin".
		bool isFirstDay = ( time.days <= 1 && isLondon );
		if (player.marketIsAvailableInCurrentCity && player.money > MoneyValue.zero && !player.allTravelDisabled)
		{
			bool noItems = player.marketForCurrentCity.items.Count == 0;
			string marketIconKind = isFirstDay ? "pack" : "market";
			
			// A shut market outside London that still has items gets a disabled icon with its
			// opening hour, and starts the time-skip tutorial. An empty market gets an icon that
			// is not available.
			if (!noItems && player.marketIsShut && !isLondon)
			{
				string disabledTitle = string.Format("(Opens {0}am)", GameData.Constants.kMarketOpeningTime.hours.ToString());
				player.TutorialiseTimeSkip();
				Icon marketIcon = _icons.AddIcon(marketIconKind, disabledTitle);
				marketIcon.available = false;
			}
			else
			{
				Icon marketIcon = _icons.AddIcon(marketIconKind);
				marketIcon.available = !noItems;
			}
		}
	
		// && binds tighter than ||, so being able to beg alone enters this block even without a
		// usable bank.
		if (city.hasBank && !player.cityBankDisabled || player.canBeg)
		{
			if (!player.withoutFogg)
			{
				if (!player.backInLondon && !player.allTravelDisabled)
				{
					// Worked out once before the branches and applied to whichever icon is added.
					bool disableBank = !player.bankIsAvailable && !player.canBeg;
					
					if (player.bankTransferInProgress)
					{
						int daysToWait = player.bankDaysToWait;
						string subtitle = string.Format("(Wait {0} day{1})", daysToWait.ToString(), (daysToWait > 1) ? "s": string.Empty);
						_bankIcon = _icons.AddIcon("bank", subtitle);
					}
					else if (player.canBeg)
					{
						_bankIcon = _icons.AddIcon("beg", Game.Player.Constants.kTimeToPassForBegging);
						// Begging is disabled after bank closing time and before the player's
						// morning time.
						if (timeOfDay > GameData.Constants.kBankClosingTime ||
						    timeOfDay < Game.Player.Constants.kPlayerMorningTime)
						{
							_bankIcon.enabled = false;
						}
					}
					else if (player.bankIsShut)
					{
						string subtitle = string.Empty;
						// Weekends, and Friday after closing, show "(Opens Monday)" instead of an
						// hour.
						if (player.dayOfWeek == GameData.Constants.Weekday.Saturday || player.dayOfWeek == GameData.Constants.Weekday.Sunday
						    || (player.dayOfWeek == GameData.Constants.Weekday.Friday && timeOfDay > GameData.Constants.kBankClosingTime))
						{
							subtitle = "(Opens Monday)";
						}
						else
						{
							Utils.Time bankOpenTime = gameData.cities.BankOpeningTimeForCity (player.currentCity);
							int hour = (int)bankOpenTime.hoursPart.hours;
							// hour % 12 goes through Wrap into the 1 to 13 range, and the am or pm
							// suffix comes from the 24-hour value.
							string hourString = Utils.Maths.Wrap((hour % 12), 1, 13).ToString()  + ((hour < 12) ? "am" : "pm");
							if (player.bankFundsReady)
							{
								subtitle = "(Funds at " + hourString + ")";
							}
							else
							{
								subtitle = "(Opens " + hourString + ")";
							}
							player.TutorialiseTimeSkip();
						}
						_bankIcon = _icons.AddIcon("bank", subtitle);
					}
					else if (player.bankFundsReady)
					{
						_bankIcon = _icons.AddIcon("bank", "(Funds are ready)");
					}
					else
					{
						_bankIcon = _icons.AddIcon("bank", Game.Player.Constants.kTimeToPassForBanking);
					}
					
					_bankIcon.available = !disableBank;
				}
			}
		}
		
		// Exploring is open between the forced rough-sleeping time and hotel opening, and at any
		// time in London. If it is unavailable outside London, a hotel or sleep icon is offered
		// instead, while London then gets neither.
		bool exploreIsAvailable = timeOfDay > Game.Player.Constants.kTimeToForceRoughSleeping &&
								  timeOfDay < GameData.Constants.kHotelOpeningTime;
		exploreIsAvailable = exploreIsAvailable || (city.isLondon);
		
		if (exploreIsAvailable && !player.storyContentSeenForExplore && !player.allTravelDisabled)
		{
			if (player.backInLondon)
			{
				_icons.AddIcon("return");
			}
			else if (isFirstDay)
			{
				_icons.AddIcon("begin");
			}
			else
			{
				_icons.AddIcon("explore", Game.Player.Constants.kTimeToPassForExploreContent);
			}
		}
		else if (!city.isLondon)
		{
			string stayKind = player.canStayInHotel ? "hotel" : "sleep";

			_icons.AddIcon(stayKind, "(+1 day)");
		}

		if (player.availableDestinationCities.Count > 0 && !player.backInLondon && !player.allTravelDisabled)
		{
			bool playerHasJourneysReadyToLeave = player.journeysAvailableToLeaveNow.Count > 0;
			string planKind = playerHasJourneysReadyToLeave ? "depart" : "plan";
			_planIcon = _icons.AddIcon(planKind);
			// In London, planning stays disabled until the first market visit.
			if ( !player.firstMarketVisit && city.isLondon )
			{
				_planIcon.available = false;
			}
		}

		_icons.LayoutIcons(skipFade);
	}
	
	void AddTravelMenuItems(bool skipFade)
	{
		IPlayer player = CloudView.player;

		// The wait icon needs a journey that provides a newspaper and a day number past 1.
		if(player.activeJourney.journey.providesNewspaper && player.dayNumber > 1)
		{
			_icons.AddIcon("wait");
		}

		if(player.canConverseToday)
		{
			_icons.AddIcon("converse");
		}

		if (player.canAttendToFogg)
		{
			_icons.AddIcon("fogg");
		}

		_icons.LayoutIcons (skipFade);
	}

	static GameData.IGameData gameData
	{
		get
		{
			return GameData.Static.gameData;
		}
	}
	static Game.Player.IPlayer player
	{
		get
		{
			// Each accessor yields null when there is no game data.
			IPlayer iPlayer = (gameData != null) ? gameData.player : null;
			return iPlayer;
		}
	}

	static Game.IGame game
	{
		get
		{
			IGame iGame = (gameData != null) ? gameData.game : null;
			return iGame;
		}
	}
	static IShowHideView marketView
	{
		get { return Static.marketAndLuggageView; }
	}
}
}

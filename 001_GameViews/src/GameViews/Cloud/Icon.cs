using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Player;
using GameData;
using GameResources.MapData;
using UnityEngine;
using UnityEngine.UI;
using Time = Utils.Time;

namespace GameViews.Cloud
{
	/// <summary>
	/// One choice of the cloud menu, made by CloudViewIcons: its kind ("market", "bank",
	/// "explore", "hotel", "depart", "wait", "converse" ...) names what a click on it does. An icon
	/// that is not available, or not enabled, is shown greyed and takes no click.
	/// </summary>
	public class Icon : MonoBehaviour
	{
		private Button _button;
		private Text _titleText;
		private Text _subtitleText;
		private bool _available = true;

		public string kind { get; private set; }

		public bool available
		{
			get { return _available; }
			set { _available = value; UpdateInteractable(); }
		}

		public void SetKind(string kind, string subtitle)
		{
			this.kind = kind;
			_titleText.text = kind.ToUpper();
			_subtitleText.text = subtitle ?? string.Empty;
		}

		void Awake()
		{
			_button = GetComponent<Button>();
			_titleText = gameObject.FindChildWithName("TitleText").GetComponent<Text>();
			_subtitleText = gameObject.FindChildWithName("SubtitleText").GetComponent<Text>();
		}

		void OnEnable()
		{
			UpdateInteractable();
		}

		void OnDisable()
		{
			UpdateInteractable();
		}

		void UpdateInteractable()
		{
			_button.interactable = _available && enabled;
		}

		public void OnClicked()
		{
			if (!_available || !isActiveAndEnabled)
				return;

			Utils.Log("Cloud menu icon clicked: " + kind);
			game.gameAudio.sfxController.PlayUIClickSFX();
			switch (kind)
			{
				case "market":
				case "pack":
					Static.marketAndLuggageView.ShowMarketAndLuggageViews();
					break;
				case "bank":
					// A transfer is counted from today, and the bank's story part adds the days it
					// takes; collecting the funds ends it.
					bool fundsReady = player.bankFundsReady;
					game.story.state.SetVariable("bank_funds_day", fundsReady ? 0 : player.dayNumber);
					Static.storyView.TellStoryFrom(fundsReady ? ":bank:collect" : ":bank");
					PassTime(Time.ForHours(1L));
					break;
				case "beg":
					player.GainMoney(MoneyValue.ForPounds(player.ValueOfInkCounter("begging_pounds")));
					// The incident recorded for it takes its text from the story.
					DynamicEvent.Raise("PlayerWentBegging", new Dictionary<string, object> { { "text", game.story.state.GetVariable("begging_text") } });
					PassTime(Time.ForHours(3L));
					break;
				case "explore":
				case "begin":
					Explore();
					break;
				case "hotel":
				case "sleep":
					// On the menu, which outlives its icons (the night's events rebuild them).
					GetComponentInParent<CloudView>().StartCoroutine(PassNight());
					break;
				case "plan":
				case "depart":
					PlanOrDepart();
					break;
				case "wait":
					GetComponentInParent<CloudView>().StartCoroutine(ReadNewspaperThenWait());
					break;
				case "converse":
					Static.converseView.Show();
					break;
				case "fogg":
					Static.converseView.ShowWithFogg();
					break;
				case "return":
					// The trip is over, as at its completion: the overview's Continue begins the next.
					game.epilogueActive = true;
					Static.overviewView.OpenInGameCompleteMode();
					break;
			}
		}

		static void PassTime(Time period)
		{
			clock.PassTimeForPeriod(period, GameData.Constants.Time.kTimeSkipClockTapSecondsPerGameHour, ClockLayer.ClockTapSkip);
		}

		/// <summary>
		/// As the debug console's ExploreCity does for the current city, and the time passes.
		/// </summary>
		static void Explore()
		{
			var explored = player.exploredCityNames;
			explored.Add(player.currentCity.name);
			player.exploredCityNames = explored;
			player.storyContentSeenForExplore = true;
			DynamicEvent.Raise("PlayerExploredCurrentCity");
			PassTime(Time.ForHours(2L));
		}

		/// <summary>
		/// The night passes until the morning.
		/// </summary>
		IEnumerator PassNight()
		{
			if (kind == "hotel")
				game.story.state.SetVariable("used_hotel", 1);
			DynamicEvent.Raise("PlayerPassingNightInCity");
			clock.PassTimeUntilTimeOfDay(Game.Player.Constants.kPlayerMorningTime, GameData.Constants.Time.kTimeSkipClockTapSecondsPerGameHour, ClockLayer.ClockTapSkip);
			while (clock.IsLayerActive(ClockLayer.ClockTapSkip))
				yield return null;
			DynamicEvent.Raise("PlayerFinishedNightInCity");
		}

		/// <summary>
		/// Shows the journeys and destinations open to the player over the whole globe; a journey
		/// that leaves now (to the selected city, if one does) opens in the departure view.
		/// </summary>
		static void PlanOrDepart()
		{
			game.globeController.HighlightAvailableJourneysAndDestinations();
			var selectedCity = game.globeController.selectedCity;
			var leavingNow = player.journeysAvailableToLeaveNow;
			IJourneyInfo journey = leavingNow.FirstOrDefault(j => selectedCity != null && j.destinationCity == selectedCity.cityInfo) ?? leavingNow.FirstOrDefault();
			if (journey != null)
			{
				Static.departureView.journey = journey;
				Static.departureView.Show();
			}
			else
			{
				game.globeCameraControls.SetLookAtCoordinates(player.coordinates, game.globeCameraControls.globeDistance, true);
			}
		}

		/// <summary>
		/// The journey's newspaper is read first; once it is put down, the journey hurries on.
		/// </summary>
		IEnumerator ReadNewspaperThenWait()
		{
			Static.storyView.TellStoryFrom(":newspaper");
			while (Static.storyView.hasStory)
				yield return null;
			WaitForNextPartOfJourney();
		}

		/// <summary>
		/// The journey hurries on to its next story point, or to its arrival.
		/// </summary>
		static void WaitForNextPartOfJourney()
		{
			var journey = player.activeJourney;
			Time until = journey.timeOfNextStoryChunk != Time.maxValue ? journey.timeOfNextStoryChunk : journey.arrivalTime;
			clock.PassTimeUntilGameTime(until, GameData.Constants.Time.kTimeSkipClockTapSecondsPerGameHour, ClockLayer.ClockTapSkip);
		}

		static Game.IGame game { get { return GameData.Static.game; } }
		static IPlayer player { get { return GameData.Static.player; } }
		static IMutableClock clock { get { return GameData.Static.clock; } }
	}
}

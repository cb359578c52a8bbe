/*
 * Shows a live countdown line in the departure view. Each frame while the owning view is shown, it
 * asks the player for the time until the journey's next departure and writes it into the Text on
 * the same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Departure.SubViews
{
	public class DepartureCountdown : MonoBehaviour
	{
		static Game.Player.IPlayer player { get {return GameData.Static.player; } }
		public GameData.IClock clock { get { return GameData.Static.clock; } }

		Text text;
		public DepartureView departureView;

		/// <summary>
		/// Example: 2 hours 5 minutes gives "Departing in 2 hours, 5 minutes", and a flexibly timed
		/// journey says "Final departure in ". Under 5 minutes with zero hours it reads "Departing
		/// now!", but only while the player is in a city.
		/// </summary>
		string countdownTimeString
		{
			get
			{
				var timeUntilDeparture = GameData.Static.player.TimeUntilNextDepartureOf(departureView.journey, normalizeIfInPast: false);
				var minutes = timeUntilDeparture.minutesPart.minutes;
				var hours = timeUntilDeparture.hoursPart.hours;

				if (player.currentCity != null && minutes < 5 && hours == 0)
					return "Departing now!";

				var hoursText  = hours > 0   ? hours.ToString() + (hours == 1 ? " hour, " : " hours, ") : string.Empty;
				var minutesStr = minutes > 0 ? minutes.ToString() + (minutes == 1 ? " minute" : " minutes") : string.Empty;

				var prefix = departureView.journey.info.isFlexiblyTimed ? "Final departure in " : "Departing in ";

				return prefix + hoursText + minutesStr;
			}
		}

		void Awake()
		{
			text = GetComponent<Text>();
		}

		void Update()
		{
			if (departureView.isShown)
				text.text = countdownTimeString;
		}
	}
}

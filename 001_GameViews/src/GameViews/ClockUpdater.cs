/*
 * Writes the day number, 12-hour time, weekday and available cash into optional UI Text fields
 * every frame. Each field is set only when its string changed. Clock and money are read through a
 * linked ClockView, and placeholder strings are shown when that view or its clock is missing. The
 * clock button, or the Space key, skips an hour: through the player when one exists, otherwise
 * directly on the mutable clock. Hovering the button shows the fast-forward expander only when the
 * player can skip an hour.
 */
using UnityEngine;
using UnityEngine.UI;
using GameData;
using Game.Player;

namespace GameViews
{
public class ClockUpdater : MonoBehaviour 
{
	public ClockView clockView;

	public Text dayNumberText;
	public Text timeText;
	public Text weekdayText;
	public Text moneyText;

	public Time clockButtonPressedSkipTime;

	public TimeFastForwardShowHideController timeExpander;

	public void OnClockButtonHoverIn()
	{
		if (player != null && player.canSkipHour)
		{
			timeExpander.Show();
		}
	}

	public void OnClockButtonHoverOut()
	{
		timeExpander.Hide();
	}

	/// <summary>
	/// With a player, the skip goes through TrySkipHour, and the sound plays only when that returns
	/// true and a game exists. Without a player, one game hour is passed on the clock at a fixed
	/// real-time rate on the ClockTapSkip layer.
	/// </summary>
	public void OnClockButtonClicked()
	{
		if (player != null)
		{
			if (player.TrySkipHour() && GameData.Static.game != null)
			{
				GameData.Static.game.gameAudio.sfxController.PlayClockAdvanceTime();
		    }
		}
		else
		{
			IMutableClock iMutableClock = mutableClock;
			if (iMutableClock != null)
			{
				iMutableClock.PassTimeForPeriod(Utils.Time.ForHours(1L), GameData.Constants.Time.kTimeSkipClockTapSecondsPerGameHour, ClockLayer.ClockTapSkip);
			}
		}
	}
	
	IMoney money
	{
		get
		{
			if (clockView != null)
			{
				IMoney iMoney = clockView.money;
				return iMoney;
			}
			else
			{
				return null;
			}
		}
	}
	IClock clock
	{
		get
		{
			if (clockView != null)
			{
				IClock iClock = clockView.clock;
				return iClock;
			}
			else
			{
				return null;
			}
		}
	}
	IMutableClock mutableClock
	{
		get
		{
			if (clockView != null)
			{
				IMutableClock iMutableClock = clockView.mutableClock;
				return iMutableClock;
			}
			else
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Once the date line has been crossed and reported, the player's adjusted day number replaces
	/// the clock's day count.
	/// </summary>
	string currentDayString
	{
		get
		{
			IClock iClock = clock;
			if (iClock != null)
			{
				if (player != null && player.dateLineCrossedAndReported)
				{
					return "DAY " + player.dayNumberAdjustedForDateLine.ToString();
				}
				else
				{
					return "DAY " + iClock.currentTime.days.ToString();
				}
			}
			else
			{
				return "DAY ?";
			}
		}
	}
	/// <summary>
	/// hoursPart is read as a 0 to 23 value. For example, 13:05 gives "1:05 PM", 0:30 gives hour 0
	/// and so "12:30 AM", and 12:00 gives "12:00 PM".
	/// </summary>
	string currentTimeString
	{
		get
		{
			IClock iClock = clock;
			if (iClock != null)
			{
				Utils.Time time = iClock.currentTime;
				long minutes = time.minutesPart.minutes;
				long hours = time.hoursPart.hours;
				string meridiem = (hours < 12) ? "AM" : "PM";
				hours = hours % 12;
				string hoursString = hours > 0 ? hours.ToString() : "12";
				
				string minutesString = string.Format("{0:00}", minutes);
				return hoursString + ":" + minutesString + " " + meridiem;
			}
			else
			{
				return "?:?? ?M";
			}
		}
	}
	/// <summary>
	/// Offsets the day number by firstDayWeekday and wraps it by the number of Weekday names. With
	/// enum values running from 0, day 1 maps to firstDayWeekday itself, since (1 + w - 1) % n
	/// equals w.
	/// </summary>
	static GameData.Constants.Weekday GetWeekdayForDayNumber(long dayNumber)
	{
		int weekdayCount = System.Enum.GetNames(typeof(GameData.Constants.Weekday)).Length;
		return (GameData.Constants.Weekday)((dayNumber + ((int)GameData.Constants.firstDayWeekday -1))% weekdayCount);
	}
	string currentWeekdayString
	{
		get
		{
			IClock iClock = clock;
			if (iClock != null)
			{
				GameData.Constants.Weekday weekday = GameData.Constants.Weekday.Sunday;
				if (player != null && player.dateLineCrossedAndReported)
				{
					weekday = GetWeekdayForDayNumber(player.dayNumberAdjustedForDateLine);
				}
				else
				{
					weekday = GetWeekdayForDayNumber(iClock.currentTime.days);
				}
				string weekdayString = System.Enum.GetName(typeof(GameData.Constants.Weekday), weekday);
				return weekdayString.ToUpper();
			}
			else
			{
				return "?DAY";
			}
		}
	}
	/// <summary>
	/// The sign goes before the pound sign, and "n0" adds group separators without decimals for the
	/// current culture, so -1234 shows as "-£1,234" under an English culture.
	/// </summary>
	string currentMoneyString
	{
		get
		{
			if (money != null)
			{
				long pounds = money.GetCurrentAvailableCash().pounds;
				if (pounds >= 0)
				{
					return "£" + string.Format("{0:n0}", pounds);
				}
				else
				{
					return "-£" + string.Format("{0:n0}", -pounds);
				}
			}
			else
			{
				return "£?";
			}
		}
	}

	/// <summary>
	/// Space acts exactly like a click on the clock button.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			OnClockButtonClicked();
		}

		// Comparing before assigning avoids setting unchanged text on every frame.
		if (dayNumberText != null)
		{
			string text = currentDayString;
			if (dayNumberText.text != text)
			{
				dayNumberText.text = text;
			}
		}

		if (timeText != null)
		{
			string text = currentTimeString;
			if (timeText.text != text)
			{
				timeText.text = text;
			}
		}

		if (weekdayText != null)
		{
			string text = currentWeekdayString;
			if (weekdayText.text != text)
			{
				weekdayText.text = text;
			}
		}
		
		if (moneyText != null)
		{
			string text = currentMoneyString;
			if (moneyText.text != text)
			{
				moneyText.text = text;
			}
		}
	}

	static Game.Player.IPlayer player
	{
		get { return GameData.Static.player; }
	}
}
}

public static partial class TextGen
{
    public static class Calendar
    {
        /// <summary>
        /// E.g. "Midnight", "12 noon", "5:06 AM", "7:42 PM".
        /// </summary>
        public static string TimeInWordsForHours(int hours, int minutes)
        {
            if (minutes == 0 && hours == 0)
                return "Midnight";
            if (minutes == 0 && hours == 12)
                return "12 noon";
            int hour12 = hours % 12 == 0 ? 12 : hours % 12;
            return hour12 + ":" + minutes.ToString("00") + (hours < 12 ? " AM" : " PM");
        }

        /// <summary>
        /// "morning" before 12, "afternoon" until 17, then "evening".
        /// </summary>
        public static string DepartureTimeDescription(int hour)
        {
            if (hour < 12)
                return "morning";
            if (hour < 17)
                return "afternoon";
            return "evening";
        }

        /// <summary>
        /// E.g. "at 7:00 AM" (or "before 7:00 AM" for a flexible departure) today, "tomorrow",
        /// "in 5 days" (or "in five days" in words).
        /// </summary>
        public static string DescribeTimeToDeparture(int days, int hour, bool isBefore, bool inWords)
        {
            if (days <= 0)
                return (isBefore ? "before " : "at ") + TimeInWordsForHours(hour, 0);
            if (days == 1)
                return "tomorrow";
            return "in " + (inWords ? Numbers.WordFromValue(days) : days.ToString()) + " days";
        }

        /// <summary>
        /// E.g. "no time", "one day", "twenty-three days"; from 24 on, "several days".
        /// </summary>
        public static string NumberOfDaysInWords(int days)
        {
            if (days <= 0)
                return "no time";
            if (days == 1)
                return "one day";
            if (days >= 24)
                return "several days";
            string number = days <= 20 ? Numbers.WordFromValue(days) : "twenty-" + Numbers.WordFromValue(days - 20);
            return number + " days";
        }

        /// <summary>
        /// E.g. "a day or so", "just under a week", "about five weeks".
        /// </summary>
        public static string ApproximateNumberOfDaysInWords(int days)
        {
            if (days <= 0)
                return "no time";
            if (days == 1)
                return "a day or so";
            if (days == 2)
                return "a couple of days";
            if (days <= 4)
                return "three or four days";
            if (days <= 6)
                return "just under a week";
            if (days <= 8)
                return "about a week";
            if (days <= 10)
                return "just over a week";
            if (days <= 13)
                return "almost two weeks";
            return "about " + Numbers.WordFromValue((int)System.Math.Round((double)days / GameData.Constants.daysPerWeek)) + " weeks";
        }

        /// <summary>
        /// E.g. "arrives today", "arrives tomorrow", "arrives Tuesday" within the week, "arrives next
        /// Tuesday" in the week after; later than that, the number of days.
        /// </summary>
        public static string ArrivalDay(int days, GameData.Constants.Weekday today)
        {
            if (days <= 0)
                return "arrives today";
            if (days == 1)
                return "arrives tomorrow";
            if (days < 2 * GameData.Constants.daysPerWeek)
            {
                string weekday = GameData.Constants.OffsetWeekday(today, days).ToString();
                return days < GameData.Constants.daysPerWeek ? "arrives " + weekday : "arrives next " + weekday;
            }
            return NumberOfDaysInWords(days);
        }
    }
}

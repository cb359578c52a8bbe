using System.Collections.Generic;

public static partial class TextGen
{
    public static class Lists
    {
        /// <summary>
        /// Joins the strings, each put through format, last first: ", " between them and
        /// lastSeparator before the final one, e.g. "George, Terry, Anita, Bill and Bob".
        /// </summary>
        public static string ListStringsFrom(string[] strings, string format, string lastSeparator, Capitalise capitalise)
        {
            var formatted = new List<string>();
            for (int i = strings.Length - 1; i >= 0; --i)
                formatted.Add(string.Format(format, strings[i]));

            string result;
            if (formatted.Count <= 1)
                result = formatted.Count == 1 ? formatted[0] : string.Empty;
            else
                result = string.Join(", ", formatted.GetRange(0, formatted.Count - 1)) + lastSeparator + formatted[formatted.Count - 1];

            return capitalise == Capitalise.Yes ? result.ToUpper() : result;
        }

        /// <summary>
        /// Picks the entry for value on a scale from 0 (the first entry) to fullScale (the last
        /// one), rounding up; values outside the scale pick the first or last entry.
        /// </summary>
        public static string PickFromList(string[] list, int value, float fullScale)
        {
            int index = (int)System.Math.Ceiling(value * (list.Length - 1) / (double)fullScale);
            return list[System.Math.Max(0, System.Math.Min(list.Length - 1, index))];
        }
    }
}

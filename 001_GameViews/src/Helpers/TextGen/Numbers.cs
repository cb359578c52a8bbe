public static partial class TextGen
{
    public static class Numbers
    {
        /// <summary>
        /// Indexed directly by value, so it covers 0 to 21 and its length sets where the tens
        /// branch starts.
        /// </summary>
        static readonly string[] kUpToTwentyOne = {
            "no", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten",
            "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen",
            "nineteen", "twenty", "twenty-one"
        };

        /// <summary>
        /// Indexed by the tens digit; entries 0 and 1 are never read, as values below 22 take the
        /// branch above.
        /// </summary>
        static readonly string[] kTens = {
            "", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety"
        };

        /// <summary>
        /// E.g. 0 "no", 21 "twenty-one", 22 "twenty two", 101 "one hundred and one".
        /// </summary>
        public static string WordFromValue(int value)
        {
            if (value < 0)
                return "minus " + WordFromValue(-value);
            if (value < kUpToTwentyOne.Length)
                return kUpToTwentyOne[value];
            // 22 gives "twenty" + " two" = "twenty two"; 30 has no units and is just "thirty".
            if (value < 100)
                return kTens[value / 10] + (value % 10 != 0 ? " " + kUpToTwentyOne[value % 10] : "");
            if (value < 1000)
                return kUpToTwentyOne[value / 100] + " hundred" + (value % 100 != 0 ? " and " + WordFromValue(value % 100) : "");
            // Larger values recurse on the leading part: 2005 gives "two thousand and five", 2500
            // gives "two thousand five hundred".
            if (value < 1000000)
                return WordFromValue(value / 1000) + " thousand" + Remainder(value % 1000);
            return WordFromValue(value / 1000000) + " million" + Remainder(value % 1000000);
        }

        static string Remainder(int value)
        {
            if (value == 0)
                return "";
            // " and " only comes before a remainder under 100.
            return (value < 100 ? " and " : " ") + WordFromValue(value);
        }
    }
}

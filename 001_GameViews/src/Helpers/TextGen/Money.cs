/*
 * Formats amounts held in pence as whole pounds, with any leftover pence after a slash in grey;
 * the MoneyValue overload unwraps to the long one.
 */
using System.Globalization;
using GameData;

public static partial class TextGen
{
    public static class Money
    {
        /// <summary>
        /// E.g. "£1,000", "£1&lt;color=#808080FF&gt;/60d&lt;/color&gt;" (pence in grey), "a debt of £1",
        /// "none".
        /// </summary>
        public static string PriceInPounds(long pence)
        {
            if (pence == 0)
                return "none";
            // Negative amounts recurse on the positive value and gain a prefix.
            if (pence < 0)
                return "a debt of " + PriceInPounds(-pence);

            long pounds = pence / MoneyValue.pencePerPound;
            long pencePart = pence % MoneyValue.pencePerPound;
            // N0 with the invariant culture gives comma thousands separators whatever the player's
            // locale.
            string text = "£" + pounds.ToString("N0", CultureInfo.InvariantCulture);
            if (pencePart != 0)
                text += "<color=#808080FF>/" + pencePart + "d</color>";
            return text;
        }

        public static string PriceInPounds(MoneyValue money)
        {
            return PriceInPounds(money.pence);
        }
    }
}

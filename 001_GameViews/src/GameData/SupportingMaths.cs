using UnityEngine;

using static Utils;

namespace GameData
{
    // Still not sure where these functions must live, leave them in an easily accessible list of functions.
    public static class SupportingMaths
    {
        #region Price maths

        // Make the price (inputted in pounds) into a meaningful amount (according to the size of the amount)
        // e.g. $1776 becomes 1800, 31496 becomes 31000, etc.
        public static MoneyValue RoundToMeaningfulPrice(MoneyValue price)
        {
            // Round the pounds part to 2 significant figures
            if (price == MoneyValue.zero) { return price; }

            // The (int) cast truncates any fractional pounds before rounding.
            int pounds = (int)price.pounds;
            int pence = price.pencePart;
            // Two significant figures, so 1776 becomes 1800 and 31496 becomes 31000.
            pounds = Maths.RoundToSignificantFigures(pounds, 2);

            // If there are no pounds to show, use a little more precision for the pennies...
            if (pounds == 0)
            {
                // ...Round the pence part to two significant figures
                pence = Maths.RoundToSignificantFigures(pence, 2);
            }
            else if (pounds < 10)
            {
                // ...Round the pence part to one significant figures
                pence = Maths.RoundToSignificantFigures(pence, 1);
            }
            else
            {
                // Just drop the pence
                pence = 0;
            }

            // Pence always fit in a short here: at most two digits, or zero.
            return MoneyValue.ForPoundsAndPence(pounds, (short)pence);
        }
        #endregion
    }
}

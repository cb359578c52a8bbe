using GameResources.MapData;

public static partial class TextGen
{
    public static class Luggage
    {
        /// <summary>
        /// How many cases a journey takes, and whether we carry too many.
        /// </summary>
        public static string LuggageBodyTextFor(IJourneyInfo journey, int suitcaseCount, int maximumSuitcases)
        {
            string text = "The " + journey.routeName + " has room for " + Cases(maximumSuitcases) + ".";
            if (suitcaseCount > maximumSuitcases)
                text += " We are carrying " + Cases(suitcaseCount) + ".";
            return text;
        }

        /// <summary>
        /// The room one purchase of extra luggage adds, e.g. "Room for two more cases".
        /// </summary>
        public static string LuggageExtraCapacityFor(IJourneyInfo journey)
        {
            return "Room for " + Numbers.WordFromValue(journey.info.luggage.extraLuggage.extraCapacity) + " more " + (journey.info.luggage.extraLuggage.extraCapacity == 1 ? "case" : "cases");
        }

        static string Cases(int count)
        {
            return Numbers.WordFromValue(count) + (count == 1 ? " case" : " cases");
        }
    }
}

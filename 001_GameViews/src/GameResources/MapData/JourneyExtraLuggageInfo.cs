/*
 * Wraps one journey's paid extra-luggage option, read from a JSON token: a cost in whole pounds
 * and the luggage capacity that option adds.
 */
using GameData;
using Newtonsoft.Json.Linq;

namespace GameResources.MapData
{
    internal class JourneyExtraLuggageInfo : IJourneyExtraLuggageInfo
    {
        private MoneyValue _cost;
        private int _extraCapacity;

        public JourneyExtraLuggageInfo(JourneyLuggageInfo owner, JToken extraLuggageData)
        {
            // Both "cost" and "extraCapacity" must be present as integers, and the owner argument
            // is not stored.
            _cost = MoneyValue.ForPounds(extraLuggageData["cost"].ToObject<int>());
            _extraCapacity = extraLuggageData["extraCapacity"].ToObject<int>();
        }

        /*
         * IJourneyExtraLuggageInfo implementation
         */
        public MoneyValue cost { get { return _cost; } }
        public int extraCapacity { get { return _extraCapacity; } }
    }
}

/*
 * Reads a journey's luggage allowance from JSON: the base slots, how many times the allowance may
 * be increased, and the extra-luggage option. It then reports whether even the fully increased
 * allowance stays small.
 */
using Newtonsoft.Json.Linq;

namespace GameResources.MapData
{
    internal class JourneyLuggageInfo : IJourneyLuggageInfo
    {
        public const int kLimitedLuggageSlotsValue = 3;

        private int _luggageSlots;
        private int _maxIncreases;
        private IJourneyExtraLuggageInfo _extraLuggage;

        public JourneyLuggageInfo(JourneyExtraInfo owner, JToken luggageInfoToken)
        {
            _luggageSlots = luggageInfoToken["luggageSlots"].ToObject<int>();
            _maxIncreases = luggageInfoToken["maxIncreases"].ToObject<int>();
            _extraLuggage = new JourneyExtraLuggageInfo(this, luggageInfoToken["extraLuggage"]);
        }

        /*
         * IJourneyLuggageInfo implementation
         */
        public int luggageSlots { get { return _luggageSlots; } }
        public int maxIncreases { get { return _maxIncreases; } }
        public IJourneyExtraLuggageInfo extraLuggage { get { return _extraLuggage; } }
        public bool hasLimitedLuggage
        {
            get
            {
                // Checks the largest capacity that can be reached. 2 slots plus 1 increase of 1
                // gives 3, which is limited; 2 slots plus 2 increases of 1 gives 4, which is not.
                return (luggageSlots + (maxIncreases * extraLuggage.extraCapacity)) <= kLimitedLuggageSlotsValue;
            }
        }
    }
}

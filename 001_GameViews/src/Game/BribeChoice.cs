/*
 * Holds one bribe option: its MoneyValue price, departure day text and label.
 */
using GameData;

namespace Game
{
    public struct BribeChoice
    {
        public MoneyValue price;
        public string departureDayString;
        public string labelText;
    }
}

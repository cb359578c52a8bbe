namespace GameData
{
    /// <summary>
    /// Changes to the cash at hand.
    /// </summary>
    public interface IMutableMoney : IMoney
    {
        void SetCurrentAvailableCash(MoneyValue newValue);
        void AddMoneyToAvailableCash(MoneyValue money);
    }
}

namespace GameData
{
    /// <summary>
    /// The cash at hand.
    /// </summary>
    public interface IMoney
    {
        MoneyValue GetCurrentAvailableCash();
    }
}

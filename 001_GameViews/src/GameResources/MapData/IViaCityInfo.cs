namespace GameResources.MapData
{
    /// <summary>
    /// A city a journey passes through, and the day and hour it is reached (-1 when unscheduled).
    /// </summary>
    public interface IViaCityInfo
    {
        ICityInfo viaCity { get; }
        int onDay { get; }
        int hourOfDay { get; }
    }
}

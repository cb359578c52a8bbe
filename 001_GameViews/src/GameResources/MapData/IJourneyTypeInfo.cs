namespace GameResources.MapData
{
    /// <summary>
    /// A journey condition (a journey tag such as "cold") and what it does to health each day.
    /// </summary>
    public interface IJourneyTypeInfo
    {
        int healthMod { get; }
    }
}

namespace GameResources.MapData
{
    /// <summary>
    /// How many suitcases a journey carries, and how many more can be bought.
    /// </summary>
    public interface IJourneyLuggageInfo
    {
        int luggageSlots { get; }
        int maxIncreases { get; }
        IJourneyExtraLuggageInfo extraLuggage { get; }
        bool hasLimitedLuggage { get; }
    }
}

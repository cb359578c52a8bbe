namespace GameResources.MapData
{
    /// <summary>
    /// How a journey condition (a journey tag such as "cold") is described, and what it does to
    /// health each day.
    /// </summary>
    public interface IJourneyTypeInfo
    {
        string condition { get; }
        string journeyAdjective { get; }
        string descriptiveAdjective { get; }
        string descriptiveNoun { get; }
        bool singularArticle { get; }
        int healthMod { get; }
    }
}

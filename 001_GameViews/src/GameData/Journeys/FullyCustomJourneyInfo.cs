namespace GameData.Journeys
{
    /// <summary>
    /// A journey made up whole rather than diverted from a journey of the map; such journeys are
    /// not kept in the journey data, so they are left out of saves. None is made yet.
    /// </summary>
    public abstract class FullyCustomJourneyInfo
    {
    }
}

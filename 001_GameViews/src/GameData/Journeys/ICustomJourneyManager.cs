namespace GameData.Journeys
{
    /// <summary>
    /// The globe journeys shown for the journeys made up during play, as read by the globe.
    /// </summary>
    public interface ICustomJourneyManager
    {
    }
}

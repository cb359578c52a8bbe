using GameResources.MapData;

namespace GameData.Journeys
{
    /// <summary>
    /// The journeys made up during play, by name.
    /// </summary>
    public interface ICustomJourneyInfos
    {
        /// <summary>
        /// Null when no custom journey has the name.
        /// </summary>
        IJourneyInfo GetJourneyWithName(string name);
    }
}

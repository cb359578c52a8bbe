using GameResources.MapData;

namespace GameData.Journeys
{
    /// <summary>
    /// Registering and clearing the journeys made up during play.
    /// </summary>
    public interface ICustomJourneyInfosMutable : ICustomJourneyInfos
    {
        /// <summary>
        /// The journey must be an ICustomJourneyInfo; its name index is raised until its name is
        /// free.
        /// </summary>
        void AddCustomJourney(IJourneyInfo journey);
        void Reset();
    }
}

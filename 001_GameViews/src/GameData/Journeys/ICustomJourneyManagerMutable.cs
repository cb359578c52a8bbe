using System.Collections.Generic;
using GameResources.MapData;
using GameViews.Globe;

namespace GameData.Journeys
{
    /// <summary>
    /// Adding and clearing the globe journeys of the journeys made up during play.
    /// </summary>
    public interface ICustomJourneyManagerMutable : ICustomJourneyManager
    {
        IDictionary<IJourneyInfo, IJourneyMutable> customJourneysMutable { get; }
        IJourney AddCustomJourney(IJourneyInfo journeyInfo);
        /// <summary>
        /// Removes every custom journey, from the globe and from the journey data.
        /// </summary>
        void Reset();
    }
}

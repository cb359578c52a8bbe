using System.Collections.Generic;
using GameResources.MapData;
using GameViews.Globe;

namespace GameData.Journeys
{
    /// <summary>
    /// The globe journeys shown for the journeys made up during play.
    /// </summary>
    public interface ICustomJourneyManager
    {
        IDictionary<IJourneyInfo, IJourney> customJourneys { get; }
        /// <summary>
        /// Null when no custom journey has the name.
        /// </summary>
        IJourney GetJourneyWithName(string name);
    }
}

using System.Collections.Generic;
using GameData.Journeys;
using GameResources.MapData;

namespace GameViews.Globe
{
	/// <summary>
	/// The journeys on the globe (as JourneyManager has them).
	/// </summary>
	public interface IJourneyManager
	{
		IDictionary<IJourneyInfo, IJourneyMutable> mutableJourneys { get; }
		ICustomJourneyManagerMutable customJourneyManagerMutable { get; set; }
	}
}

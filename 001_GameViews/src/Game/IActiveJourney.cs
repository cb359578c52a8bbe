/*
 * Read-only view of a journey in progress: destination and journey data, start and arrival as day
 * numbers and Utils.Time values, story-section and content-seen counters, progress as doubles,
 * current position, distance and heading, and a per-day lookup of cast members keyed by string.
 * IActiveJourneyMutable extends it with setters and with methods that change the journey.
 */
using System.Collections.Generic;
using GameData.Journeys;
using GameResources.Conversation;
using GameResources.MapData;

namespace Game
{
	public interface IActiveJourney
	{
        int numberOfStorySections { get; }
		ICityInfo destinationCity { get; }
        IJourneyInfo journey { get; }
        int startDayNumber { get; }
		Utils.Time startTime { get; }
		Utils.Time startTimeOfDay { get; }
        int arrivalDayNumber { get; }
        Utils.Time arrivalTime { get; }
		Utils.Time arrivalTimeOfDay { get; }
		string transportTitle { get; }
        bool seenDepartureContent { get; }
        int journeyStorySectionsTold { get; }
        int dayOfContentLastSeen { get; }
        double overallProgress { get; }
        IDictionary<string, ICastMember> ConverseCharacterDataOnDay(int dayNumber);
        double nextStorySectionProgress { get; }
        float distanceCovered { get; }
        bool departureContentPending { get; }
        bool firstContentShown { get;}
		bool lastContentShown { get; }

		UnityEngine.Vector2 coordinates { get; }
		float distance { get; }
		float headingDirection { get; }

        Utils.Time timeOfNextStoryChunk { get; }
        bool performedPassDayActivity { get; }
        bool haveTalkedToFogg { get; }
        JourneyWithTimeScale journeyWithTiming { get; }
    }
}

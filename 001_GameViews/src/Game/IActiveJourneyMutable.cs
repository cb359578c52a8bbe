/*
 * Writable form of IActiveJourney: six properties are redeclared with new to add setters, so
 * holders of this type can write them while IActiveJourney holders still see only getters; it also
 * adds methods that shift arrival time, switch destination and change journey length.
 */
using GameData.Journeys;
using GameResources.MapData;
using static Utils;

namespace Game
{
	public interface IActiveJourneyMutable : IActiveJourney
	{
        new int numberOfStorySections { get; set; }
        new string transportTitle { get; set; }
        new bool seenDepartureContent { get; set; }
        new int journeyStorySectionsTold { get; set; }
        new double overallProgress { get; set; }
        new bool haveTalkedToFogg { get; set; }

        void ChangeArrivalTimeBy(Utils.Time timeDelta, Utils.Time currentTime);

        void ChangeJourneyTo(ICityInfo newDestinationCity, int daysOfStory, Utils.Time currentTime, IJourneyInfo journeyToCopy);

        void ChangeJourneyLengthBy(int daysToTravel);
        void ChangeJourneyLengthRemainingTo(int daysToTravel);
        void DisableTravelMenu(bool disable);
    }
}

/*
 * Builds clues about a city or journey from existing clues and a speaker name, and checks whether
 * a route exists or a fact already appears among clues.
 */
using System.Collections.Generic;
using GameData.Clues;
using GameResources.Conversation;
using GameResources.MapData;
using static Utils;

public interface IClueGeneration
{
	Clue ClueAboutCity( ICityInfo city, IList<Clue> preExistingClues, string speakerName);
    Clue ClueAboutJourney( IJourneyInfo journey, IList<Clue> preExistingClues, string speakerName);
    bool DoesRouteExistFrom( ICityInfo startCity, ICityInfo endCity );
    bool DoExistingCluesIncludeFact( IList<Clue> existingClues, string fact);
}

using System.Collections.Generic;
using System.Linq;
using GameData.Clues;
using GameResources.MapData;
using GameResources.MapData.RouteFinder;
using UnityEngine;

namespace GameData.ClueGeneration
{
    /// <summary>
    /// Clues from the map data: the journeys that leave a city, and the market, bank or hotel it
    /// lacks. A clue the listener already has is not told again; the choice among the rest is
    /// fixed by the game's seed, the city and the speaker.
    /// </summary>
    public class ClueGenerator : MonoBehaviour, IClueGeneration
    {
        /// <summary>
        /// Null when there is nothing new to tell about the city.
        /// </summary>
        public Clue ClueAboutCity(ICityInfo city, IList<Clue> preExistingClues, string speakerName)
        {
            var clues = new List<Clue>();
            foreach (IJourneyInfo journey in city.outboundJourneys)
            {
                if (!journey.notClued)
                    clues.Add(Clue.CreateClueForJourney(journey));
            }
            if (!city.hasMarket || !city.hasBank || !city.hasHotel)
                clues.Add(Clue.CreateClueWithType(Clue.ClueType.DataCityUnavailableFeatures, city));

            return NewClueFrom(clues, preExistingClues, city.name, speakerName);
        }

        /// <summary>
        /// Null when the journey is not to be clued or a clue about it is already known.
        /// </summary>
        public Clue ClueAboutJourney(IJourneyInfo journey, IList<Clue> preExistingClues, string speakerName)
        {
            var clues = new List<Clue>();
            if (!journey.notClued)
                clues.Add(Clue.CreateClueForJourney(journey));

            return NewClueFrom(clues, preExistingClues, journey.name, speakerName);
        }

        public bool DoesRouteExistFrom(ICityInfo startCity, ICityInfo endCity)
        {
            return RouteFinder.InitUsingTheoreticalInformationWithStartingCity(startCity, endCity).bestRoute != null;
        }

        public bool DoExistingCluesIncludeFact(IList<Clue> existingClues, string fact)
        {
            return existingClues.Any(clue => clue.StatementInContext(Clue.ClueContextType.SpeechAboutCity) == fact);
        }

        Clue NewClueFrom(List<Clue> clues, IList<Clue> preExistingClues, string subjectName, string speakerName)
        {
            if (preExistingClues != null)
                clues.RemoveAll(clue => preExistingClues.Any(known => IsSameClue(known, clue)));
            if (clues.Count == 0)
                return null;

            Clue chosen = Static.random.TweakElementFromArrayWithSeedString(clues, subjectName + speakerName);
            chosen.sourcePersonName = speakerName;
            return chosen;
        }

        static bool IsSameClue(Clue known, Clue clue)
        {
            return known.clueType == clue.clueType && known.city == clue.city && (clue.journey == null || known.AppliesToJourney(clue.journey));
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Game.Player;
using GameData.Clues;
using GameResources.Items;
using GameResources.MapData;

namespace Game.Conversation {
	/// <summary>
	/// A conversation with a character met on a journey. The player asks about the journey's
	/// destination and the cities its journeys lead to (topics), about the journeys onward from the
	/// city last talked about (links), or shows an item carried; the character answers with what
	/// it knows. Topics and items talked through stay in the character's history and are not
	/// offered again.
	/// </summary>
	public class CharacterConversation : IConversation {

		string _characterName;
		ConversationHistory _history;
		ICityInfo _cityTalkedAbout;
		bool _done;

		public CharacterConversation(string characterName, ConversationHistory history) {
			_characterName = characterName;
			_history = history;
			playerDialog = string.Empty;
			characterDialog = history.hasSpokenTo ? "We meet again." : "Good day to you.";
			history.hasSpokenTo = true;
		}

		public string playerDialog { get; private set; }
		public string characterDialog { get; private set; }

		public string subHeading {
			get { return "Ask the " + _characterName; }
		}

		/// <summary>
		/// The characters met on journeys are never Fogg.
		/// </summary>
		public bool talkingToFogg {
			get { return false; }
		}

		public string goodbyeForUI {
			get { return "Goodbye"; }
		}

		public bool conversationIsDone {
			get { return _done; }
		}

		public IList<ConversationTopic> topicsForUI {
			get {
				ICityInfo destination = player.activeJourney.destinationCity;
				var cities = new List<ICityInfo> { destination };
				cities.AddRange(destination.outboundJourneys.Select(journey => journey.destinationCity));
				return cities.Distinct().Select(ConversationTopic.MakeCityTopicAboutCity).Where(topic => !_history.usedTopics.Contains(topic)).ToList();
			}
		}

		/// <summary>
		/// A link is known when the player already sees its journey on the globe.
		/// </summary>
		public IList<ConverseLink> linksForUI {
			get {
				var links = new List<ConverseLink>();
				if (_cityTalkedAbout != null) {
					var source = ConversationTopic.MakeCityTopicAboutCity(_cityTalkedAbout);
					var knownJourneys = player.visibleJourneysWorldwide;
					foreach (IJourneyInfo journey in _cityTalkedAbout.outboundJourneys) {
						links.Add(ConverseLink.CreateLinkBetweenConversationTopics(source, ConversationTopic.MakeCityTopicAboutCity(journey.destinationCity), knownJourneys.Contains(journey)));
					}
				}
				return links.Distinct().ToList();
			}
		}

		public IList<IItem> itemButtonsForUI {
			get {
				return UnusedItemsCarried(_history).ToList();
			}
		}

		/// <summary>
		/// The items the player carries that are not in the history's used items.
		/// </summary>
		public static IEnumerable<IItem> UnusedItemsCarried(ConversationHistory history) {
			return player.suitcases.SelectMany(suitcase => suitcase.contents).Select(inventoryItem => inventoryItem.item).Distinct().Where(item => !history.usedItems.Contains(item));
		}

		/// <summary>
		/// Goodbye ends the conversation; a city topic tells a clue about the city.
		/// </summary>
		public void ContinueWithTopic(ConversationTopic topic) {
			playerDialog = topic.subject;
			if (topic.categoryType == ConversationTopic.CategoryType.Goodbye) {
				characterDialog = "Safe travels.";
				_done = true;
				return;
			}

			ICityInfo city = topic.city;
			playerDialog = "What can you tell me of " + city.displayName + "?";
			Clue clue = GameData.Static.clueGeneration.ClueAboutCity(city, player.CluesForCity(city), _characterName);
			player.AddClue(clue);
			characterDialog = clue != null ? clue.StatementInContext(Clue.ClueContextType.SpeechAboutCity).ToUpperFirstCharacter() : "I know nothing more of " + city.displayName + ".";
			_history.AddUsedTopic(topic);
			_cityTalkedAbout = city;
		}

		/// <summary>
		/// Tells a clue about the journey between the link's cities, whose far end is then the
		/// city talked about.
		/// </summary>
		public void ContinueWithLink(ConverseLink link) {
			ICityInfo from = link.sourceConversationTopic.city;
			ICityInfo to = link.targetConversationTopic.city;
			playerDialog = "How might one travel from " + from.displayName + " to " + to.displayName + "?";
			IJourneyInfo journey = from.outboundJourneys.First(j => j.destinationCity == to);
			Clue clue = GameData.Static.clueGeneration.ClueAboutJourney(journey, player.CluesForCity(from), _characterName);
			player.AddClue(clue);
			characterDialog = clue != null ? clue.StatementInContext(Clue.ClueContextType.SpeechAboutCity).ToUpperFirstCharacter() : "You know as much of that journey as I do.";
			_cityTalkedAbout = to;
		}

		/// <summary>
		/// The character names the market that buys the item.
		/// </summary>
		public void UseItemInConversation(IItem item) {
			playerDialog = "What would this " + item.displayName + " fetch?";
			ICityInfo market = GameData.Static.markets.SaleMarketForItem(item);
			characterDialog = market != null ? "They pay well for it in " + market.displayName + "." : "I could not say.";
			_history.AddUsedItem(item);
		}

		static IPlayer player {
			get { return GameData.Static.player; }
		}
	}
}

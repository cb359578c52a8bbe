using System.Collections.Generic;
using System.Linq;
using Game.Player;
using GameResources.Items;

namespace Game.Conversation {
	/// <summary>
	/// Attending to Fogg on a journey: the player may give him a carried item that does him good,
	/// which raises his health (the player's health) by the item's boost. An item given stays in
	/// Fogg's history and is not offered again. Goodbye ends it, and Fogg is not attended to again
	/// on this journey.
	/// </summary>
	public class FoggConversation : IConversation {

		public const string kFogg = "Fogg";

		ConversationHistory _history;
		bool _done;

		public FoggConversation(ConversationHistory history) {
			_history = history;
			playerDialog = string.Empty;
			characterDialog = "Well, what is it?";
		}

		public string playerDialog { get; private set; }
		public string characterDialog { get; private set; }

		public string subHeading {
			get { return "Attend to Fogg"; }
		}

		public bool talkingToFogg {
			get { return true; }
		}

		public string goodbyeForUI {
			get { return "Goodbye"; }
		}

		public bool conversationIsDone {
			get { return _done; }
		}

		/// <summary>
		/// Fogg is not asked about cities or journeys.
		/// </summary>
		public IList<ConversationTopic> topicsForUI {
			get { return new List<ConversationTopic>(); }
		}

		public IList<ConverseLink> linksForUI {
			get { return new List<ConverseLink>(); }
		}

		public IList<IItem> itemButtonsForUI {
			get { return CharacterConversation.UnusedItemsCarried(_history).Where(item => item.healthBoostInConversationWithFogg > 0).ToList(); }
		}

		/// <summary>
		/// Only Goodbye is offered, and it ends the conversation.
		/// </summary>
		public void ContinueWithTopic(ConversationTopic topic) {
			playerDialog = topic.subject;
			characterDialog = "Carry on, then.";
			_done = true;
			player.activeJourney.haveTalkedToFogg = true;
		}

		public void ContinueWithLink(ConverseLink link) {
			throw new System.InvalidOperationException("Fogg is offered no links.");
		}

		public void UseItemInConversation(IItem item) {
			playerDialog = "Take some of this " + item.displayName + ", sir.";
			player.health += item.healthBoostInConversationWithFogg;
			characterDialog = "Thank you. I feel the better for it.";
			_history.AddUsedItem(item);
		}

		static IPlayer player {
			get { return GameData.Static.player; }
		}
	}
}

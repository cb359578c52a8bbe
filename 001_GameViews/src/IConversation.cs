/*
 * Drives a conversation from the UI: it exposes the current lines and the items, topics, links and
 * goodbye to offer, accepts the player's pick through three methods, and reports when it is done.
 */
using System.Collections.Generic;
using GameResources.Conversation;
using GameResources.Items;

public interface IConversation
{
    string playerDialog { get; }
	string characterDialog { get; }
    string subHeading { get; }
    bool talkingToFogg { get; }

    void UseItemInConversation(IItem item);
    void ContinueWithTopic(Game.Conversation.ConversationTopic topic);
    void ContinueWithLink(Game.Conversation.ConverseLink playersLink);
    IList<IItem> itemButtonsForUI { get; }
    IList<Game.Conversation.ConversationTopic> topicsForUI { get; }
    IList<Game.Conversation.ConverseLink> linksForUI { get; }
    string goodbyeForUI { get; }
    bool conversationIsDone { get; }
}

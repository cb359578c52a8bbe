/*
 * Option button carrying a conversation topic; setting the topic relabels the button with the
 * topic's displayName at once.
 */
using Game.Conversation;

namespace GameViews.Converse
{
	public class TopicStarterConversationOptionButton : ConversationOptionButton
	{
		ConversationTopic _conversationTopic;

		public ConversationTopic conversationTopic
		{
			get
			{
				return _conversationTopic;
			}
			set
			{
				_conversationTopic = value;
				SetLabel(value.displayName);
			}
		}
	}
}

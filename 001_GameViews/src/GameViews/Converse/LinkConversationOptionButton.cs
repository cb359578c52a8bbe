using Game.Conversation;

namespace GameViews.Converse
{
	/// <summary>
	/// Shows the link as "From to To".
	/// </summary>
	public class LinkConversationOptionButton : ConversationOptionButton
	{
		ConverseLink _link;

		public ConverseLink link
		{
			get
			{
				return _link;
			}
			set
			{
				_link = value;
				SetLabel(value.sourceConversationTopic.displayName + " to " + value.targetConversationTopic.displayName);
			}
		}
	}
}

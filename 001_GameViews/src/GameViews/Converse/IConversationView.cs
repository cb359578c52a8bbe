namespace GameViews.Converse
{
	/// <summary>
	/// The conversation with a character met on the journey, begun each time it is shown.
	/// </summary>
	public interface IConversationView : IShowHideView
	{
	}
}

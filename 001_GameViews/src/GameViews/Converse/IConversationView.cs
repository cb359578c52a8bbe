namespace GameViews.Converse
{
	/// <summary>
	/// The conversation with a character met on the journey, begun each time it is shown.
	/// </summary>
	public interface IConversationView : IShowHideView
	{
		/// <summary>
		/// Shows the conversation with Fogg instead of the character.
		/// </summary>
		void ShowWithFogg();
	}
}

namespace GameViews.FullScreenQuestion
{
	/// <summary>
	/// A question over the whole screen; the chosen response's action runs once.
	/// </summary>
	public interface IFullScreenQuestionView : IShowHideView
	{
		void ShowWithQuestion(QuestionData question);
	}
}

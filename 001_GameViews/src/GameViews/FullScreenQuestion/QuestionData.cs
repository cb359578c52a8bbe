using System.Collections.Generic;

namespace GameViews.FullScreenQuestion
{
	/// <summary>
	/// What FullScreenQuestionView.ShowWithQuestion shows: a title, a text and the responses.
	/// </summary>
	public class QuestionData
	{
		public string titleText;
		public string contentText;
		public List<PossibleResponseData> possibleResponses;
	}
}

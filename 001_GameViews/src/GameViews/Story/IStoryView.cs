namespace GameViews.Story
{
	public interface IStoryView
	{
		bool isShown { get; }
		/// <summary>
		/// A story is under way, shown or not.
		/// </summary>
		bool hasStory { get; }
		/// <summary>
		/// The text of the story shown so far.
		/// </summary>
		string currentText { get; }
		void EnableDebugFastMode();
		void TellStoryFrom(string stitchPath);
	}
}

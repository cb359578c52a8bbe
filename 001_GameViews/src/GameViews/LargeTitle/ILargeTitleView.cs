namespace GameViews.LargeTitle
{
	public interface ILargeTitleView : IShowHideView
	{
		/// <summary>
		/// Shows the title large for a while, then hides it.
		/// </summary>
		void ShowTitle(string title);
	}
}

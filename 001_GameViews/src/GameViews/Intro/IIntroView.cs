namespace GameViews.Intro
{
	/// <summary>
	/// The intro shown while a new trip's globe spins.
	/// </summary>
	public interface IIntroView : IShowHideView
	{
	}
}

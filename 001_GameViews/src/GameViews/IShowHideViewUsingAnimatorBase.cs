namespace GameViews
{
	/// <summary>
	/// A screen whose showing and hiding an animator plays, at the given speed.
	/// </summary>
	public interface IShowHideViewUsingAnimatorBase : IShowHideView
	{
		float speed { get; set; }
	}
}

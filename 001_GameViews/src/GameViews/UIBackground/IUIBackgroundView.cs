namespace GameViews.UIBackground
{
	/// <summary>
	/// The background behind the screens; nothing asks anything of it yet.
	/// </summary>
	public interface IUIBackgroundView
	{
	}
}

namespace GameViews.Tooltip
{
	/// <summary>
	/// Shows the tooltips of the screens; nothing asks anything of it yet.
	/// </summary>
	public interface ITooltipManagerView
	{
	}
}

namespace GameViews
{
	/// <summary>
	/// Where a show/hide view is in its cycle: Hidden, then Showing, Shown, Hiding and Hidden again.
	/// </summary>
	public enum ViewState
	{
		Hidden,
		Showing,
		Shown,
		Hiding
	}
}

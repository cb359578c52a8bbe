namespace GameViews.Cloud
{
	/// <summary>
	/// Which icons the cloud menu offers: none, the city's or the journey's.
	/// </summary>
	public enum MenuMode
	{
		Hidden,
		City,
		Travel
	}
}

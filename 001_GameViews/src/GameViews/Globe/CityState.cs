namespace GameViews.Globe
{
	/// <summary>
	/// How a city's dot is drawn, from the player's point of view.
	/// </summary>
	public enum CityState
	{
		Normal,
		AvailableDestination,
		CurrentLocation,
		HasClue
	}
}

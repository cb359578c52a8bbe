namespace GameViews.Market
{
	/// <summary>
	/// What the market and luggage screen shows: the city's market above the luggage, or the
	/// luggage alone.
	/// </summary>
	public enum MarketAndLuggageViewMode
	{
		MarketAndLuggage,
		Luggage
	}
}

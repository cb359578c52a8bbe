namespace GameViews.Market
{
	/// <summary>
	/// An arrow at the side of the luggage row; while the pointer is over it (hovering), items
	/// give up their hover state.
	/// </summary>
	public class ScrollButton : MarketLuggageViewRectTransformUIBase
	{
	}
}

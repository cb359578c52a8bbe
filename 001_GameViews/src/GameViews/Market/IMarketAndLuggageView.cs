/*
 * A show/hide screen opened with the market and luggage, or with the luggage alone.
 */
namespace GameViews.Market
{
	public interface IMarketAndLuggageView : IShowHideView
	{
		void ShowMarketAndLuggageViews();
		void ShowLuggageView();
	}
}

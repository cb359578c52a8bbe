/*
 * A show/hide screen holding a title and a list of info cards.
 */
using System.Collections.Generic;

namespace GameViews.InfoCard
{
	public interface IInfoCardsView : IShowHideView
	{
		string title { get; set; }
		IList<InfoCard> infoCards { get; set; }
	}
}

/*
 * Extends IShowHideViewUsingAnimatorBase and adds no members of its own.
 */
namespace GameViews.Credits
{
	public interface ICreditsView : IShowHideViewUsingAnimatorBase
	{
	}
}

/*
 * A shown-or-hidden view that adds no members of its own.
 */
namespace GameViews.Cloud
{
	public interface ICloudView : IShowHideView
	{
	}
}

/*
 * A show/hide screen whose settings cog can be shown or hidden.
 */
namespace GameViews.Settings
{
	public interface ISettingsView : IShowHideView
	{
		bool showSettingsCog { get; set; }
	}
}

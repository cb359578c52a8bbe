/*
 * Gives IUnifiedContainer<ICityManager> a concrete type marked [Serializable].
 */
namespace GameViews.Globe
{
	[System.Serializable]
	public class ICityManagerContainer : IUnifiedContainer<ICityManager>
	{
	}
}

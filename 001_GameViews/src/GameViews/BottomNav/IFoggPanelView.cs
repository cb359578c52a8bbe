namespace GameViews.BottomNav
{
	/// <summary>
	/// Fogg's panel in the bottom bar, with his speech bubbles.
	/// </summary>
	public interface IFoggPanelView
	{
		/// <summary>
		/// Snaps Fogg's alpha to its target (hidden when there is no player or Fogg is absent).
		/// </summary>
		void InitialiseFoggAlpha();
	}
}

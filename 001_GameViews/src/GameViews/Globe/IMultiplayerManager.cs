using GameData.Multiplayer;

namespace GameViews.Globe
{
	/// <summary>
	/// The other players' ghosts on the globe (as MultiplayerManager has them).
	/// </summary>
	public interface IMultiplayerManager
	{
		Ghost selectedGhost { get; set; }
		IGhostGroup selectedGhostGroup { get; set; }
		Ghost previousRouteGhost { get; set; }
		bool showLocalPlayerIncidentBreadcrumbTrail { get; set; }
	}
}

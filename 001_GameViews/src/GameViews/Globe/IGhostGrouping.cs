using GameData.Multiplayer;

namespace GameViews.Globe
{
	/// <summary>
	/// The other players' ghosts gathered into groups by where they are (as GhostGrouping does).
	/// </summary>
	public interface IGhostGrouping
	{
		IGhostGroup GetGroupForGhost(Ghost ghost);
	}
}

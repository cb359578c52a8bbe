using System.Collections.Generic;
using GameResources.MapData;

namespace GameViews.Globe
{
	/// <summary>
	/// Ghosts shown together on the globe (as GhostGroup is).
	/// </summary>
	public interface IGhostGroup
	{
		ICollection<IJourneyInfo> journeysOnRoutes { get; }
	}
}

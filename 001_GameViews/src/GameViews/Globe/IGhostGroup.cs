/*
 * Declares what a group of ghosts drawn together on the globe exposes: the group's current
 * position and transport picture, its journeys, and tests of which ghosts it holds.
 */
using System.Collections.Generic;
using GameData.Multiplayer;
using GameResources.MapData;
using UnityEngine;

namespace GameViews.Globe
{
	/// <summary>
	/// Ghosts shown together on the globe (as GhostGroup is).
	/// </summary>
	public interface IGhostGroup
	{
		ICollection<Ghost> ghosts { get; }
		Vector2 coordinatesAtCurrentTime { get; }
		int numGhosts { get; }
		Sprite transportImageAtCurrentTime { get; }
		bool hasLocalPlayer { get; }
		bool hasSavedOffline { get; }
		bool ContainsGhost(Ghost ghost);
		bool ContainsExactly(IEnumerable<Ghost> ghosts);
		ICollection<IJourneyInfo> journeysOnRoutes { get; }
	}
}

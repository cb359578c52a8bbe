/*
 * Clusters all multiplayer ghosts by their current position and keeps the resulting group list
 * between calls. UpdateGroupings rebuilds the clusters, then swaps in a group object from the
 * previous list wherever membership is identical. Callers that hold a group as a key therefore
 * keep it across frames while its members stay together.
 */
using System.Collections.Generic;
using GameData.Multiplayer;
using GameResources.MapData;
using UnityEngine;

namespace GameViews.Globe.Impl
{
	public class GhostGrouping : IGhostGrouping
	{
		#region IGhostGrouping
		public void UpdateGroupings()
		{
			var ghosts = multiplayerData.ghosts;

			var positionMap = new Dictionary<Vector2, IList<Ghost>>();
			foreach (var ghost in ghosts)
			{
				var currPos = ghost.coordinatesAtCurrentTime;
				bool added = false;

				// A ghost is only compared against each cluster's key, which stays the position of
				// the cluster's first ghost. With A at 0, B at 0.0015 and C at 0.003 along one
				// line, B joins A's cluster but C starts its own.
				if (positionMap.ContainsKey(currPos))
				{
					positionMap[currPos].Add(ghost);
					added = true;
				}
				else
				{
					// Add to a nearby group if near enough to an existing group
					foreach (var entry in positionMap)
					{
						var otherCoords = entry.Key;
						float dist = GlobeMaths.SurfaceDistanceBetweenCoordinates(currPos, otherCoords);
						if (dist < kMaxGroupJoinDistance)
						{
							entry.Value.Add(ghost);
							added = true;
							break;
						}
					}
				}

				// If not added to an existing nearby one, then start a new one
				if (!added)
				{
					positionMap[currPos] = new List<Ghost>() { ghost };
				}
			}

			var currentGroups = new List<IGhostGroup>();
			foreach (var group in positionMap.Values)
			{
				// Reuse an existing group that has exactly the same members
				var existingGroup = FindGroupContainingExactly(group);
				if (existingGroup != null)
				{
					currentGroups.Add(existingGroup);
				}
				else
				{
					currentGroups.Add(new GhostGroup(group));
				}
			}

			_currentGroups = currentGroups;
		}

		public IList<IGhostGroup> currentGroups { get { return _currentGroups; } }

		public IGhostGroup GetGroupForGhost(Ghost ghost)
		{
			foreach (var group in currentGroups)
			{
				if (group.ContainsGhost(ghost))
				{
					return group;
				}
			}
			return null;
		}

		public IGhostGroup FindGroupContainingExactly(IEnumerable<Ghost> ghosts)
		{
			foreach (var group in currentGroups)
			{
				if (group.ContainsExactly(ghosts))
				{
					return group;
				}
			}
			return null;
		}
		#endregion

		private const float kMaxGroupJoinDistance = 0.002f;

		private IList<IGhostGroup> _currentGroups = new List<IGhostGroup>();

		static IMultiplayerData multiplayerData { get { return GameData.Static.multiplayerData; } }
	}
}

/*
 * Holds a fixed set of ghosts treated as one spot on the globe and answers questions about them as
 * a whole. Position and transport icon come from whichever member First returns, so a group needs
 * at least one ghost. A group can be matched either by object identity or by exact membership
 * through ContainsExactly.
 */
using System.Collections.Generic;
using System.Linq;
using GameData.Multiplayer;
using GameResources;
using GameResources.MapData;
using UnityEngine;

namespace GameViews.Globe.Impl
{
	public class GhostGroup : IGhostGroup
	{
		#region IGhostGroup
		public ICollection<Ghost> ghosts { get { return _ghosts.AsReadOnly(); } }

		/// <summary>
		/// Any member stands for the whole group, and First on an empty set throws.
		/// </summary>
		public Vector2 coordinates { get { return _ghosts.First().coordinates; } }
		public Vector2 coordinatesAtCurrentTime { get { return _ghosts.First().coordinatesAtCurrentTime; } }

		public int numGhosts { get { return ghosts.Count; } }

		public Sprite transportImageAtCurrentTime
		{
			get
			{
				var transportType = _ghosts.First().transportTypeAtCurrentTime;
				return !string.IsNullOrEmpty(transportType) ? assetData.IconForTransport(transportType) : null;
			}
		}

		public bool hasLocalPlayer
		{
			get { return ghosts.Any(g => g.isLocalPlayer); }
		}

		public bool hasSavedOffline
		{
			get { return ghosts.Any(g => g.savedOffline); }
		}

		public bool ContainsGhost(Ghost ghost)
		{
			return _ghosts.Contains(ghost);
		}

		public bool ContainsExactly(IEnumerable<Ghost> ghosts)
		{
			// SetEquals ignores order and duplicates, so the sequence a, b, a matches a group
			// holding a and b.
			return _ghosts.SetEquals(ghosts);
		}

		public ICollection<IJourneyInfo> journeysOnRoutes
		{
			get
			{
				var journeys = new HashSet<IJourneyInfo>();
				foreach (var g in ghosts)
				{
					journeys.UnionWith(g.journeysOnRoute);
				}
				return journeys;
			}
		}
		#endregion

		HashSet<Ghost> _ghosts;

		public GhostGroup(ICollection<Ghost> ghosts)
		{
			_ghosts = new HashSet<Ghost>(ghosts);
		}

		static IAssetData assetData { get { return GameResources.Static.assetData; } }
	}
}

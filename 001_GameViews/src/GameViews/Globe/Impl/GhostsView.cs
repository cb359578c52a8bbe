using System.Collections.Generic;
using System.Linq;
using GameData.Multiplayer;
using UnityEngine;

namespace GameViews.Globe.Impl
{
	public class GhostsView : MonoBehaviour
	{
		public GameObject uiCanvas;
		public Transform earthTransform;
		public GhostView ghostViewPrefab;

		public IGhostGrouping ghostGrouping
		{
			get { return _ghostGrouping; }
		}
		private GhostGrouping _ghostGrouping = new GhostGrouping();

		private IDictionary<IGhostGroup, GhostView> _ghostViews = new Dictionary<IGhostGroup, GhostView>();

		#region Unity Lifecycle
		void Awake()
		{
		}

		void Update()
		{
			_ghostGrouping.UpdateGroupings();
			UpdateGhostViewsToMatchGroupings();
		}
		#endregion

		#region Private methods
		// This way we can change the grouping as we go without losing references to the views.
		void UpdateGhostViewsToMatchGroupings()
		{
			// Clean up groups that have changed
			var groups = _ghostViews.Keys.CopyShallow().ToList();
			var playerGhosts = groups.SelectMany(currGroup => currGroup.ghosts).ToList();
			var currGroups = _ghostGrouping.currentGroups;
			// Iterates a copy because RemoveViewForGroup mutates the dictionary.
			foreach (var group in _ghostViews.Keys.CopyShallow())
			{
				if (!currGroups.Contains(group))
				{
					RemoveViewForGroup(group);
				}
			}
			// Add new views for all new groups
			foreach (var group in currGroups)
			{
				if (!_ghostViews.ContainsKey(group))
				{
					bool addImmediately = false;
					// If any of the ghosts in this group were already shown in a previous group,
					// the group was only regrouped, so show it immediately instead of fading it in.
					// Only a group that appears out of nowhere is faded in.
					foreach (var ghost in group.ghosts)
					{
						if (playerGhosts.Contains(ghost))
						{
							addImmediately = true;
							break;
						}
					}

					AddViewForGroup(group, addImmediately);
				}
			}
		}

		GhostView AddViewForGroup(IGhostGroup group, bool addImmediately)
		{
			GhostView ghostView = Instantiate(ghostViewPrefab);
			ghostView.transform.SetParentKeepingLocalTransform(uiCanvas.transform);
			// Placed first so existing markers draw over it until its own Update moves it to the
			// top.
			ghostView.transform.SetSiblingIndex(0);
			ghostView.earthTransform = earthTransform;
			ghostView.ghostGroup = group;
			if (addImmediately)
			{
				ghostView.ShowImmediately();
			}
			_ghostViews[group] = ghostView;
			return ghostView;
		}

		void RemoveViewForGroup(IGhostGroup group)
		{
			var ghostView = _ghostViews[group];
			Destroy(ghostView.gameObject);
			_ghostViews.Remove(group);
		}
		#endregion
	}
}

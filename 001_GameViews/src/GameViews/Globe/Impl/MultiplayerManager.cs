using UnityEngine;

using Game;
using GameResources.MapData;

using GameData.Multiplayer;
using GameViews.Globe;
using System.Linq;

namespace GameViews.Globe.Impl
{
    /// <summary>
    /// Holds the globe's ghost and ghost-group selection and passes the incident visibility
    /// switches on to IncidentDisplayTrigger.
    /// </summary>
    public class MultiplayerManager : MonoBehaviour, IMultiplayerManager
    {
        public bool isShown
        {
            get
            {
                return _isShown;
            }
            set
            {
                _isShown = value;
            }
        }

        public bool showLocalPlayerIncidentBreadcrumbTrail
        {
            get
            {
                return _incidentDisplayTrigger.showLocalPlayerIncidentBreadcrumbTrail;
            }
            set
            {
                _incidentDisplayTrigger.showLocalPlayerIncidentBreadcrumbTrail = value;
            }
        }

        public Ghost selectedGhost
        {
            get
            {
                return _selectedGhost;
            }
            set
            {
                bool valueChanged = (_selectedGhost != value);
                bool groupChanged = false;
                _selectedGhost = value;

                if (_selectedGhost != null)
                {
                    var group = _ghostsView.ghostGrouping.GetGroupForGhost(_selectedGhost);

                     // If the group we are selecting is different from the previous group...
                    groupChanged = (group != _selectedGhostGroup);
                    _selectedGhostGroup = _ghostsView.ghostGrouping.GetGroupForGhost(_selectedGhost);
                }
                // If the ghost was deselected, mark that we need to update the selected ghost group too...
                else if (_selectedGhostGroup != null)
                {
                    groupChanged = true;
                    _selectedGhostGroup = null;
                }

                // Only raise the event if something has actually changed
                if (valueChanged || groupChanged)
                {
                    // The event is raised only when the ghost or its group actually changed, so
                    // listeners don't refresh needlessly.
                    DynamicEvent.Raise("GlobeMultiplayerGhostSelectionChanged");
                }
            }
        }
        // NOTE: This setter is quite specific, read the comment before using this API.
        /// Sets the currently selected ghost group.
        /// 
        /// This setter will only raise the ghost selection changed event if the 
        /// actual ghost changes under the following conditions:
        ///  - A new ghost is set for the group when the ghost group changes
        public IGhostGroup selectedGhostGroup
        {
            get
            {
                // Update the selected ghost group in case the selected ghost
                // has changed
                if (_selectedGhost != null)
                {
                    _selectedGhostGroup = _ghostsView.ghostGrouping.GetGroupForGhost(_selectedGhost);
                }

                return _selectedGhostGroup;
            }
            set
            {
                bool valueChanged = (_selectedGhostGroup != value);
                bool ghostChanged = false;
                _selectedGhostGroup = value;
                // The public getter is read before _selectedGhost is overwritten, so this captures
                // the old ghost.
                var oldSelectedGhost = selectedGhost;

                if (_selectedGhostGroup != null)
                {
                    // Choose the first ghost in the group.
                    _selectedGhost = _selectedGhostGroup.ghosts.FirstOrDefault();
                }
                else
                {
                    _selectedGhost = null;
                }

                // Only raise the ghost changed event if the ghost was changed
                if (selectedGhost != oldSelectedGhost)
                {
                    ghostChanged = true;
                }

                if (valueChanged || ghostChanged)
                {
                    DynamicEvent.Raise("GlobeMultiplayerGhostSelectionChanged");
                }
            }
        }

        public IGhostGroup GetGhostGroupForGhost(Ghost ghost)
        {
            return _ghostsView.ghostGrouping.GetGroupForGhost(ghost);
        }

        public Ghost previousRouteGhost
        {
            get
            {
                return _previousRouteGhost;
            }
            set
            {
                _previousRouteGhost = value;
            }
        }
		
        Ghost _selectedGhost;
        IGhostGroup _selectedGhostGroup;
        Ghost _previousRouteGhost;

        IncidentDisplayTrigger _incidentDisplayTrigger;
		GhostsView _ghostsView;
        private bool _isShown = true;

        /// <summary>
        /// This expects IncidentDisplayTrigger and GhostsView on the same GameObject. Without them
        /// later calls throw a NullReferenceException.
        /// </summary>
        private void Awake()
        {
            _incidentDisplayTrigger = gameObject.GetComponent<IncidentDisplayTrigger>();
			_ghostsView = gameObject.GetComponent<GhostsView>();
        }
		
		private void Update()
        {			
            // This is pushed every frame, so isShown overrides any showIncidents value set
            // elsewhere.
            _incidentDisplayTrigger.showIncidents = incidentsEnabled;
		}
		
		private bool incidentsEnabled
		{
            get
            {
                return isShown;
            }
		}
	}
}

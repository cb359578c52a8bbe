/*
 * Test behaviour that, on its first Update, sets every journey in the globe view's journey manager
 * as discovered across its full surface distance, then disables itself so this happens once.
 */
using GameResources.MapData;
using UnityEngine;

namespace GameViews.Globe.Test
{
	public class GlobeTestDiscoverJourneys : MonoBehaviour
	{
		public IGlobeViewContainer _globeView;
		
		public IGlobeView globeView { 
			get { return _globeView.Result; } 
			set { _globeView.Result = value; } 
		}
			
		void Start () {}
		
		void Update ()
		{
			DiscoverAllJourneys();
			enabled = false;
		}
		
		void DiscoverAllJourneys()
		{
			foreach(IJourneyMutable journey in globeView.journeyManager.mutableJourneys.Values)
				journey.discoveredDistance = journey.journeyInfo.surfaceDistance;
		}
	}
}

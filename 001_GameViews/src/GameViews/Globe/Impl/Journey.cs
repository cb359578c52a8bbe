using GameResources.MapData;
using UnityEngine;

namespace GameViews.Globe.Impl
{
	/// <summary>
	/// One journey's line on the globe, made by the JourneyManager. The globe controller sets how
	/// much of it is known and travelled and how it is highlighted; the line is drawn over the
	/// discovered part of the journey.
	/// </summary>
	public class Journey : MonoBehaviour, IJourneyMutable
	{
		public JourneyManager owner;

		public IJourneyInfo journeyInfo { get; set; }

		public float discoveredDistance { get; set; }
		public float travelledDistance { get; set; }
		public bool isSelectedJourney { get; set; }
		public bool isPartOfProjectedJourney { get; set; }
		public bool isAvailable { get; set; }
		public bool isAvailableNow { get; set; }
		public bool isSelectedGhost { get; set; }
		public bool isSelectedGhostGroup { get; set; }
		public bool isGhost { get; set; }
	}
}

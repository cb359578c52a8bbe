namespace GameViews.Globe
{
	/// <summary>
	/// A journey's line on the globe, whose look the globe controller sets: distances along the
	/// journey drawn as discovered and as travelled, and its highlights.
	/// </summary>
	public interface IJourneyMutable : IJourney
	{
		float discoveredDistance { get; set; }
		float travelledDistance { get; set; }
		bool isSelectedJourney { get; set; }
		bool isPartOfProjectedJourney { get; set; }
		bool isAvailable { get; set; }
		bool isAvailableNow { get; set; }
		bool isSelectedGhost { get; set; }
		bool isSelectedGhostGroup { get; set; }
		bool isGhost { get; set; }
	}
}

namespace GameViews.Globe
{
	/// <summary>
	/// A city on the globe whose look the globe controller sets.
	/// </summary>
	public interface IMutableCity : ICity
	{
		bool showCity { get; set; }
		new bool isSelected { get; set; }
		new bool isHovered { get; set; }
		bool isCurrentLocation { get; set; }
		bool isAvailableDestination { get; set; }
		bool hasClue { get; set; }
	}
}

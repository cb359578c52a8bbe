namespace Game.Player
{
	/// <summary>
	/// Where the player is: in a city, travelling, or held on a journey for its story.
	/// </summary>
	public enum PlayerState { City, Travelling, JourneyStory }
}

using GameResources.MapData;

namespace GameResources.Conversation
{
  /// <summary>
  /// A character met on journeys, and when the character can be talked to.
  /// </summary>
  public interface ICastMember
  {
    string name { get; }
    bool IsOnJourney( IJourneyInfo journey );
    /// <summary>
    /// Story flag that must be set for the character to show; null for none.
    /// </summary>
    string lockVariable { get; }
    /// <summary>
    /// Story sections told after which the character is gone; 0 for never.
    /// </summary>
    int untilDay { get; }
    /// <summary>
    /// Story sections told before the character shows; 0 for from the start.
    /// </summary>
    int fromDay { get; }
    /// <summary>
    /// City where the character boards; null when aboard from the start.
    /// </summary>
    ICityInfo departsAtCity { get; }
  }
}

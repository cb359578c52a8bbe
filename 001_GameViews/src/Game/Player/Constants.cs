namespace Game.Player
{
	/// <summary>
	/// Times of day that gate the city actions, and the time each action is labelled to take.
	/// </summary>
	public static class Constants
	{
		public static readonly Utils.Time kPlayerMorningTime = Utils.Time.ForHours(7L);
		public static readonly Utils.Time kTimeToForceRoughSleeping = Utils.Time.ForHours(2L);

		public const string kTimeToPassForBegging = "(+3 hours)";
		public const string kTimeToPassForBanking = "(+1 hour)";
		public const string kTimeToPassForExploreContent = "(+2 hours)";
	}
}

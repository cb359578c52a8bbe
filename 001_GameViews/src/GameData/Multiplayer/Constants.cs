namespace GameData.Multiplayer
{
	public static class Constants
	{
		//===========================================================================
		#region Parse

		public const string kEvent_MultiplayerLoggedIn = "MultiplayerLoggedIn";

		public const string kPlaythroughClassParseName = "Playthrough";

		//The minimum kParseSaveVersion of a player's playthrough saved to Parse which getPlaythroughs() will ever return to us. Anything below this version would be completely incompatible with our current game storyline data.
		public const int kParseMinimumSaveVersionToGetFromServer = 3;

		//The save version that the game uses currently to save playthroughs on Parse. Integer. This is the minimum save version the game is prepared to accept from Parse. Dont' change this unless you modify the GPS recorder to have a new route or storyline results are going to be mismatched!
		public const int kParseCurrentSaveVersion = 5;

		#endregion Parse

		//===========================================================================
		#region Notifications

		public const string kEvent_MultiplayerPlaythroughsUpdated = "MultiplayerPlayersUpdated";
		public const string kEvent_MultiplayerIncidentsUpdated = "MultiplayerIncidentsUpdated";

		/// <summary>
		/// These two strings must match the literals raised in MultiplayerCollection, which does
		/// not use these constants.
		/// </summary>
		public const string kEvent_MultiplayerCollectionPlayersUpdated = "MultiplayerCollectionPlayersUpdated";
		public const string kEvent_MultiplayerCollectionIncidentsUpdated = "MultiplayerCollectionIncidentsUpdated";

		#endregion Notifications

		//===========================================================================
		#region Debug

		public static readonly bool kDebugGetParsePlayersWithZeroSeed;
		public static readonly bool kEnableMultiplayer = true;
		public static readonly bool kEnableSaveToParse = true;
		public static readonly bool kVerboseGhostValidation = true;

		#endregion Debug
	}
}

/*
 * Declares the game-wide contract through which views reach the story, player, globe controllers
 * and camera controls, audio and store, track prologue, epilogue and multiplayer state, and drive
 * saving, loading, reloading, restarting and ghost creation. ReloadFlags lets callers pass several
 * reload options at once, and StoryType names the kinds of story content.
 */
using System;

using GameData;
using GameData.Multiplayer;
using GameResources.MapData;
using Teltedor;
using Game.Player;
using Game.Audio;

namespace Game
{
	public interface IGame
	{
		Story story { get; }
		global::Game.Player.IPlayer player { get; }
		IVersionNumber appVersion { get; }
		bool applicationHasFocus { get; }
        GlobeController globeController { get; }
        GlobeCameraControls globeCameraControls { get; }
        GlobeControls globeControls { get; }
        GameAudio gameAudio { get; }
        GameController gameController { get; }
        StoreWrapper store { get; }
        bool isMultiplayerLoggedIn { get; }
		bool areMultiplayerUploadsDisabled { get; }
		void DisableMultiplayerUploads();
        string currentPlaythroughId { get; }
        bool prologueActive { get; set; }
        bool hasBegunGame { get; }
        bool hasBegunGameAndVisitedMarketAndZoomedOut { get; set; }
        bool hasBegunGameAndVisitedMarketAndZoomedOutAndFinishedDisplayingRoutes { get; set; }
        bool epilogueActive { get; set; }
        GameData.Journeys.ICustomJourneyManagerMutable customJourneys { get; }

		int numberOfCompletions { get; }
		int numberOfWins { get; }
		string playerName { get; }
		bool safeToSave { get; set; }

		void SetupNewTrip();
		void Reset();
		void SetNeedsSave();
		string GetSettingsMenuSaveDescription();

		bool Load();
		void Reload( ReloadFlags reloadFlags );
		void Restart();
		void Restart( ReloadFlags reloadFlags );
		void Exit();
		void DeleteSave();
		void RevertSave();

		void Save();
		void InjectFeedbackUploadedSave( string saveRefId );
		void InjectFailedLoadUploadedSave( string saveRefId );
		byte[] latestSaveData { get; }

		Ghost CreatePlayerGhost();
		Ghost SavePlayerGhost();
		Ghost previousRouteGhost { get; }

        string TextFromInkAt(string lookUpKnot);
	}

	/// <summary>
	/// Values are distinct powers of two, so options combine with |; SkipPrologue | ResetRandomSeed
	/// is 6, and a callee can test each bit with HasFlag or &amp;.
	/// </summary>
	[Flags]
	public enum ReloadFlags { DisableMultiplayerUploads = 1, SkipPrologue = 2, ResetRandomSeed = 4, IncrementRandomSeed = 8 }

    /// <summary>
    /// No explicit values are given, so members number from Prologue = 0 to ExistingInProgress = 9
    /// in declaration order, and reordering them changes their integer values.
    /// </summary>
    public enum StoryType { Prologue, Explore, Overnight, SleepingRough, OvernightGenericHotel, Bank, JourneyDepart, JourneyEnRoute, EnRouteNewspaper, ExistingInProgress }
}

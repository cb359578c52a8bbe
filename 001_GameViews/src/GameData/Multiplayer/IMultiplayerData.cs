using System;
using System.Collections.Generic;

namespace GameData.Multiplayer
{
	/// <summary>
	/// The multiplayer service: login, the feed of other players' ghosts and incidents, uploads of
	/// this playthrough, and the local player's kept ghosts.
	/// </summary>
	public interface IMultiplayerData
	{
		void InitiateLogin();
		bool isLoggedIn { get; }
		void Reset();
		void Refresh();
		void StartNewPlaythrough();
		void UploadUpdatedPlaythrough(Ghost ghost);
		global::Parse.ParseObject currentPlaythrough { get; }
		string currentPlaythroughId { get; }
		Ghost MostRecentLocalCompletedPlaythrough();
		void AddGhost(Ghost ghost);
		void UpdateGhost(Ghost ghost);
		void AsyncFetchIncidentsForGhost(Ghost ghost, Action<IList<IIncident>> resultHandler);
		IList<Ghost> ghosts { get; }
		IList<IIncident> remoteIncidents { get; }
		IList<IIncident> localIncidents { get; }
	}
}

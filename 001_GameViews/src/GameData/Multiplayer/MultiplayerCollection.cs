using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using GameData.Multiplayer.Parse;
using GameData.Multiplayer.Model;
using System.IO;

namespace GameData.Multiplayer
{
	using Game;
	using Journeys;

	/// <summary>
	/// Handles the collection of all downloaded, stored and in-game (offline Ghost added) players in the multiplayer data set.
	/// Provides read-only views on the game's known average/median data.
	/// </summary>
	public class MultiplayerCollection
	{
		public MultiplayerCollection()
		{
			_parseDataProvider = new MultiplayerDataProvider();

			Reset();
		}

		static readonly Utils.Time kTimeBetweenRefresh = Utils.Time.ForMinutes(15);
		/// <summary>
		/// A negative time means the timer is stopped; UpdateRefreshTimer only counts down once it
		/// is zero or above.
		/// </summary>
		Utils.Time _refreshTimer = Utils.Time.ForSeconds(-1);

		/// <summary>
		/// All known multiplayer players, downloaded or read from disk.
		/// </summary>
		public IList<Ghost> ghosts {
			get {
				List<Ghost> ghosts = new List<Ghost>();

				if (_offlineGhosts != null) {
					ghosts.AddRange(_offlineGhosts);
				}

				if (_multiplayerGhosts != null) {
					ghosts.AddRange(_multiplayerGhosts);
				}

				// Offline ghosts come before downloaded ones, and the list is a new copy on every
				// read, so changing it has no effect on the collection.
				return ghosts.ToList<Ghost>();
			}
		}

		/// <summary>
		/// Some ambient incidents which were seen on any of the downloaded players' trips. May have random
		/// coordinates and times, due to them being sampled
		/// </summary>
		public IList<IIncident> ambientIncidents {
			get {
				return _ambientIncidents;
			}
			private set {
				// The setter assigns the field to itself, so it keeps the current list and ignores
				// the value it is given.
				_ambientIncidents = ambientIncidents;
			}
		}

		public void Reset()
		{
			_multiplayerGhosts = null;
			_ambientIncidents = new List<IIncident>();

			CancelRefreshTimer();
		}

		public void Update()
		{
			// Refresh only counts down with no game at all or once the game has begun. Unscaled
			// time keeps pausing or time scaling from stretching the interval.
			if (game == null || game.hasBegunGame) {
				UpdateRefreshTimer(Utils.Time.unscaledDeltaTime);
			}
		}

		/// <summary>
		/// Manually cause the collection to refresh in < 1s. Background checks will occur every time kTimeBetweenRefresh elapses.
		/// </summary>
		public void TriggerRefresh()
		{
			// Zero makes the next Update fire a refresh and then restart the 15 minute interval.
			_refreshTimer = Utils.Time.zero;
		}

		void Refresh()
		{
			// Only one fetch at a time; a request made while one is running is dropped, not
			// queued.
			if (_parseDataProvider.isRefreshing) {
				Utils.Log("MultiplayerCollection: Ignoring refresh request as previous refresh is still in progress");
				return;
			}

			Utils.Log("MultiplayerCollection: Begin Refresh.");

			// Saved ghosts are read from disk once, on the first refresh, and kept in memory after
			// that.
			if (_offlineGhosts == null) {
				_offlineGhosts = LoadAvailableGhosts();

				if (_offlineGhosts.Count > 0) {
					DynamicEvent.Raise("MultiplayerCollectionPlayersUpdated");
				}
			}

			// Only remote ghosts still on their trip can change, so only those are fetched again.
			var ghostsToRefresh = _offlineGhosts.Where((ghost) => {
				return ghost.completedTrip == false && ghost.isLocalPlayer == false;
			}).ToList();

			//Our local copy of these people may be out-of-date, refresh them. This will cause a RefreshCompleted event which updates .ghosts and .ambientIncidents
			foreach (var ghost in ghostsToRefresh) {
				ghost.RefreshFromCloud();
			}

			// If we're still fresh (completed) then use those.
			var multiplayerGhostsStillFresh = _multiplayerGhosts != null ? _multiplayerGhosts.Where((ghost) => { return ghost.completedTrip; }).ToList() : null;

			int numberOfMultiplayerGhostsNeeded = kNumberOfGhosts - _offlineGhosts.Count;

			// Aims for 20 ghosts in total but always asks for at least 5 remote ones. For example,
			// 18 saved ghosts would give 2, which is raised to 5.
			numberOfMultiplayerGhostsNeeded = Mathf.Max(numberOfMultiplayerGhostsNeeded, kMinimumNumberOfMultiplayerGhosts);

			//We need to ensure that all locally loaded ghosts are included in the Parse search as well
			numberOfMultiplayerGhostsNeeded -= multiplayerGhostsStillFresh != null ? multiplayerGhostsStillFresh.Count : 0;

			if (numberOfMultiplayerGhostsNeeded < 0) {
				numberOfMultiplayerGhostsNeeded = 0;
			}

			_parseDataProvider.AsyncFetchPlaythroughsAndIncidents(numberOfMultiplayerGhostsNeeded, kNumberOfIncidentsPerFetch, (ghosts, incidents) => {
				//Merge results
				List<Ghost> updatedGhosts = null;

				//multiplayerGhostsStillFresh could contain a copy of one of the ghosts we just downloaded
				if (multiplayerGhostsStillFresh != null && multiplayerGhostsStillFresh.Count > 0) {
					var newGhostsPlaythroughIds = new HashSet<string>(ghosts.Select((currGhost) => currGhost.parsePlaythroughId));

					// A freshly downloaded copy wins over a kept one with the same playthrough id,
					// so the same ghost never appears twice.
					var stillValidGhosts = multiplayerGhostsStillFresh.Where((currGhost) => !(newGhostsPlaythroughIds.Contains(currGhost.parsePlaythroughId))).ToList();
					Utils.Log("MultiplayerCollection: Keeping " + stillValidGhosts.Count + " of " + multiplayerGhostsStillFresh.Count + " pre-existing ghosts" + (stillValidGhosts.Count < multiplayerGhostsStillFresh.Count ? "(as we have downloaded more recent versions)" : string.Empty));

					updatedGhosts = stillValidGhosts;
					updatedGhosts.AddRange(ghosts);
				}
				else {
					updatedGhosts = new List<Ghost>(ghosts);
				}

				//And we can go
				Utils.Log("MultiplayerCollection: Updated/added " + updatedGhosts.Count + " remote ghosts");
				DidRefreshWithMultiplayerGhosts(updatedGhosts);
				MultiplayerDataProviderFetchedIncidents(incidents);
			});
		}

		public void AsyncFetchIncidentsForGhost(Ghost player, Action<IList<IIncident>> resultHandler)
		{
			_parseDataProvider.AsyncFetchIncidentsForGhost(player, resultHandler);
		}

		public void AsyncFetchGhostForPlaythroughId(string playthrough, Action<Ghost> resultHandler)
		{
			//Try find in our offlineGhosts
			if (_offlineGhosts != null) {
				foreach (var ghost in _offlineGhosts) {
					if (ghost.parsePlaythroughId == playthrough) {
						resultHandler(ghost);
						return;
					}
				}
			}

			//Fallback - fetch it from parse and cache it
			_parseDataProvider.AsyncFetchGhostForPlaythroughId(playthrough, resultHandler);
		}

		/// <summary>
		/// Returns the player's most recent (by completionIndex) played and complete playthrough.
		/// Can be null.
		/// </summary>
		public Ghost MostRecentLocalCompletedPlaythrough()
		{
			int highestCompletionIndex = -1;
			Ghost latestCompletedPlaythrough = null;

			if (_offlineGhosts != null) {
				//This method could be designed to dynamically calculate this, but it would be much less efficient and this doesn't need to be 100% up-to-the-second right now

				foreach (var ghost in _offlineGhosts) {
					if (ghost != null && ghost.isLocalPlayer && ghost.completionIndex > highestCompletionIndex) {
						latestCompletedPlaythrough = ghost;
						highestCompletionIndex = ghost.completionIndex;
					}
				}
			}

			return latestCompletedPlaythrough;
		}

		/// <summary>
		/// Immediately things the Ghost to sit alongside .ghosts. Use to add the current offline player
		/// </summary>
		public void AddGhost(Ghost ghost)
		{
			// Saved ghosts are read first if no refresh has loaded them yet.
			if (_offlineGhosts == null) {
				_offlineGhosts = LoadAvailableGhosts();
			}
			_offlineGhosts.Add(ghost);
			this.SaveGhost(ghost);

			DynamicEvent.Raise("MultiplayerCollectionPlayersUpdated");
		}

		/// <summary>
		/// Updates the saved state of the given Ghost, which is assumed to be already in our .ghosts list
		/// </summary>
		public void UpdateGhost(Ghost ghost)
		{
			SaveGhost(ghost);
		}

		public void RemoveGhost(Ghost ghost)
		{
			RemoveSavedGhost(ghost);
			_offlineGhosts.Remove(ghost);

			DynamicEvent.Raise("MultiplayerCollectionPlayersUpdated");
		}

		//==========================================================================================
		//MARK: Private methods
		void SaveGhost(Ghost ghost)
		{
			var saveLocation = SaveLocationForGhost(ghost);

			if (saveLocation != null) {
				// savedOffline reflects whether a save path exists; a non-local ghost without a
				// Parse id cannot be saved.
				ghost.savedOffline = true;
				Utils.Save.DoSaveToUserData(SaveLocationForGhost(ghost), ghost);
			}
			else {
				ghost.savedOffline = false;
			}
		}

		void RemoveSavedGhost(Ghost ghost)
		{
			var saveLocation = SaveLocationForGhost(ghost);

			if (saveLocation != null) {
				Utils.UserData.RemoveEntry(saveLocation);
			}

			ghost.savedOffline = false;
		}

		string SaveLocationForGhost(Ghost ghost)
		{
			string filename = null;

			if (ghost.isLocalPlayer) {
				// Local runs are saved by completionIndex, and remote ones by Parse playthrough
				// id.
				filename = "completion" + ghost.completionIndex + ".bson";
			}
			else {
				filename = ghost.parsePlaythroughId != null ? ghost.parsePlaythroughId + ".bson" : null;
			}

			if (filename != null) {
				return Path.Combine(ghostsUserDataDir, filename);
			}

			return null;
		}

		public IList<Ghost> LoadAvailableGhosts()
		{
			// Only local completion files are loaded. Remote ghost files saved under their Parse id
			// are not read here.
			var savedGhostsPaths = Utils.UserData.EntriesMatching("^" + ghostsUserDataDir + "completion[0-9]+[.]bson$");
			var ghosts = savedGhostsPaths.Select((ghostPath) => {
				Ghost loadedGhost = null;

				try {
					loadedGhost = Utils.Save.DoLoadFromUserData<Ghost>(ghostPath);
				}
				catch (Exception exception) {
					Utils.Log(Utils.LogType.Warning, "Could not load local ghost " + ghostPath + "\n" + exception);
					loadedGhost = null;
				}

				return loadedGhost;
			}).ToList();

			// Files that fail to load are logged and skipped, not fatal.
			ghosts = ghosts.Where(ghost => ghost != null).ToList();

			return ghosts.ToList<Ghost>();
		}

		void DidRefreshWithMultiplayerGhosts(IList<Ghost> ghosts)
		{
			// Ghosts that fail validation are dropped rather than shown.
			_multiplayerGhosts = ghosts.Select(ghost => {
				var validationFailure = ghost.Validate();

				if (!String.IsNullOrEmpty(validationFailure)) {
					if (Constants.kVerboseGhostValidation) {
						Utils.Log(Utils.LogType.Warning, "Ghost validation failed: " + validationFailure);
					}

					return null;
				}

				return ghost;
			}).Where(ghost => ghost != null).ToList();

			var countDiff = ghosts.Count - _multiplayerGhosts.Count;

			if (countDiff > 0) {
				Utils.Log(Utils.LogType.Warning, String.Format("MultiplayerCollection: {0}/{1} ghosts rejected during validation (usually related to RouteSection changes).", countDiff.ToString(), ghosts.Count.ToString()));
			}

			DynamicEvent.Raise("MultiplayerCollectionPlayersUpdated");
		}

		void MultiplayerDataProviderFetchedIncidents(IList<IIncident> incidents)
		{
			ambientIncidents.Clear();
			// Relies on an AddRange extension for IList; the list is cleared and filled in place,
			// so any reader holding a reference sees the new contents.
			ambientIncidents.AddRange(incidents.ToList());

			DynamicEvent.Raise("MultiplayerCollectionIncidentsUpdated");
		}

		void CancelRefreshTimer()
		{
			_refreshTimer = Utils.Time.ForSeconds(-1);
		}

		void ResetRefreshTimer()
		{
			_refreshTimer = kTimeBetweenRefresh;
		}

		void UpdateRefreshTimer(Utils.Time deltaTime)
		{
			if (_refreshTimer >= Utils.Time.zero) {
				_refreshTimer = Utils.Time.Max(_refreshTimer - deltaTime, Utils.Time.zero);

				if (_refreshTimer == Utils.Time.zero) {
					// The refresh starts first and the 15 minute countdown restarts straight
					// after. The fetch itself runs asynchronously, so the logged time covers only
					// starting it.
					TimerCausedRefresh();
					ResetRefreshTimer();
				}
			}
		}

		void TimerCausedRefresh()
		{
			Utils.Log("Begin Periodic MultiplayerCollection Refresh");

			var refreshTimer = new Utils.Profiling.Timer();

			Refresh();

			Utils.Log("End Periodic MultiplayerCollection Refresh (took " + refreshTimer.runningTime + ")");
		}

		const int kNumberOfGhosts = 20;
		const int kMinimumNumberOfMultiplayerGhosts = 5;
		const int kNumberOfIncidentsPerFetch = 50;

		const string ghostsUserDataDir = "Multiplayer/Ghosts/";

		MultiplayerDataProvider _parseDataProvider;
		IList<Ghost> _offlineGhosts;
		IList<Ghost> _multiplayerGhosts;
		IList<IIncident> _ambientIncidents;

		static IGameData gameData {
			get {
				return Static.gameData;
			}
		}

		static IGame game {
			get {
				return Static.game;
			}
		}
	}
}

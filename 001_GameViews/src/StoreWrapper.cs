/*
 * Wraps the platform store (Utils.Store.currentStore) for a Unity component: it initialises and
 * validates the store, records end-of-trip stats and achievements, and shuts the store down on
 * destroy. InitAndBeginValidation initialises the store and starts a coroutine that waits for it,
 * then stores the asynchronous validation outcome behind a lock. CompletedWorldwideTrip derives
 * figures from the current player and writes them through the GetStat, SetStat and GiveAchievement
 * wrappers. Any write the store rejects, or that is made while the store is not initialised, is
 * queued as a pending change. Update retries the queue once a minute, and each queued change gives
 * up after three more tries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Player;

public class StoreWrapper : MonoBehaviour
{
	public enum ValidationResult
	{
		Incomplete,
		Passed,
		Uncertain,
		Failed
	}

	/// <summary>
	/// Backing field, read and written only through validationResult. It starts as Incomplete, the
	/// enum's zero value, until the validation callback sets it.
	/// </summary>
	ValidationResult _validationResult;
	public ValidationResult validationResult
	{
		get
		{
			// The Failed default is always overwritten inside the lock. The lock makes the
			// callback's write and any caller's read of the field go through one monitor.
			ValidationResult result = ValidationResult.Failed;
			lock(_validationResultLock)
			{
				result = _validationResult;
			}
			return result;
		}
		private set
		{
			lock(_validationResultLock)
			{
				_validationResult = value;
			}
		}
	}

	/// <summary>
	/// Queue of store writes that failed, kept in the order they were made. UploadAnyPendingChanges
	/// replaces the whole list after each retry pass.
	/// </summary>
	IList<IPendingStoreDataChange> _pendingStoreChanges = new List<IPendingStoreDataChange>();
	const int kMaxUploadAttempts = 3;
	static readonly Utils.Time kUploadRetryDelay = Utils.Time.ForMinutes(1);
	/// <summary>
	/// Counts down only while the store is initialised and the queue is non-empty, and is reset to
	/// one minute otherwise. The first retry therefore comes about a minute after something is
	/// queued.
	/// </summary>
	Utils.Time _uploadRetryTimer = kUploadRetryDelay;

	object _validationResultLock = new object();

	public void InitAndBeginValidation ()
	{
		// Initialise store
		Utils.Store.IStore store = currentStore;
		// Skips initialisation if the store is already up, so calling this twice does not
		// initialise the store twice. Validation is still restarted on every call.
		if(!store.isInitialised)
		{
			Utils.Log("StoreWrapper: Initialising Backend Store (" + store.storeName + ")");
			store.Initialise();
		}
		else
		{
			Utils.Log("StoreWrapper: Skipping Initialisation of backend store (" + store.storeName + ") as it is already initialised.");
		}

		// Begin validation
		StartCoroutine(ValidateCoroutine());
	}

	private IEnumerator ValidateCoroutine ()
	{
		// Wait for the store to be ready to use
		while(!currentStore.isInitialised)
		{
			// Polls once a second with no time limit, so validation never starts if the store
			// never finishes initialising.
			yield return new WaitForSeconds(1.0f);
		}

		// Wait briefly to pick up on platform signin state
		int numSigninChecks = 30;
		// Gives sign-in at most 30 one-second polls, about 30 seconds. A non-null displayName ends
		// the wait early. If it stays null, validation still goes ahead.
		while(numSigninChecks > 0)
		{
			if(currentStore.displayName != null)
			{
				break;
			}
			
			--numSigninChecks;
			
			yield return new WaitForSeconds(1.0f);
		}

		currentStore.ValidateAsync(OnValidationCheckFinished);
	}

	void OnValidationCheckFinished(Utils.Store.ValidationResult validationResult)
	{
		// Maps the store's result onto this class's enum. Any value not listed leaves the previous
		// result, such as Incomplete, in place.
		switch(validationResult)
		{
		case Utils.Store.ValidationResult.Passed:
			this.validationResult = ValidationResult.Passed;
			break;
		case Utils.Store.ValidationResult.Uncertain:
			this.validationResult = ValidationResult.Uncertain;
			break;
		case Utils.Store.ValidationResult.Failed:
			this.validationResult = ValidationResult.Failed;
			break;
		}
		
		// Logs a warning only for Failed. Passed and Uncertain are logged as verbose.
		Utils.Log((this.validationResult != ValidationResult.Failed) ? Utils.LogType.Verbose : Utils.LogType.Warning,
		          "StoreWrapper: Store (" + currentStore.storeName + ") validation check finished: " + validationResult.ToString());
	}

	private void OnDestroy()
	{
		Shutdown();
	}

	public void Shutdown()
	{
		Utils.Store.IStore store = currentStore;
		if(store.isInitialised)
		{
			Utils.Log("StoreWrapper: Shutting Down Backend Store (" + store.storeName + ")");
			store.ShutDown();
		}
	}

	public string userDisplayName
	{
		get
		{
			// Returns null when no store exists or it is not yet initialised, so callers must
			// handle a missing name.
			string result = null;
			if(currentStore != null)
			{
				if(currentStore.isInitialised)
				{
					result = currentStore.displayName;
				}
			}

			return result;
		}
	}

	#region Game Complete

	int scoreForNumberOfDays
	{
		get
		{
			return player.dayNumberAdjustedForDateLine;
		}
	}

	int debtToBankOnTrip
	{
		get
		{
			return player.ValueOfInkCounter("debt");
		}
	}

	bool didWin
	{
		get
		{
			// A trip counts as a win when it ends on day 80 or earlier, with the day number
			// already adjusted for the date line.
			return (player.dayNumberAdjustedForDateLine <= 80);
		}
	}

	public int finalFinances
	{
		get
		{
			IPlayer playerInstance = player;
			// Pounds are cast to int, so any fractional part is dropped before the deductions.
			int finalMoney = (int)playerInstance.money.pounds;

			// Subtract the debt to the bank from your finances
			int bankDebt = debtToBankOnTrip;
			finalMoney -= bankDebt;

			// Deduct the pipe draining fee
			int drainingPipe = 4000;
			finalMoney -= drainingPipe;

			// Is the captain pleased with your performance? (I wouldn't count on it, although you may prove me wrong)
			// +20k if he is pleased, -20k if he is not 
			if(didWin)
			{
				finalMoney += 20000;
			}
			else
			{
				finalMoney -= 20000;
			}

			return finalMoney;
		}
	}

	int numVisitedCities
	{
		get 
		{
			int numberOfCitiesVisited = player.numberOfCitiesVisited;
			return numberOfCitiesVisited;
		}
	}

	float surfaceDistanceInMiles
	{
		get
		{
			return GlobeMaths.SurfaceDistanceInMiles(player.routeHistory.surfaceDistance);
		}
	}

	public void CompletedWorldwideTrip()
	{
		// Stats and achievements are written only when the game allows multiplayer uploads.
		// Otherwise nothing is recorded and only a log line is written.
		if(!game.areMultiplayerUploadsDisabled)
		{
			Utils.Log("Setting stats and Awarding achievements...");
			// The win flag is read once here so that the stats below all use the same value.
			bool wonGame = didWin;

			if(Analytics.Instance != null)
			{
				Analytics.changeScreen ("CompletedGame");
			}
			
			// Number of successful trips
			{
				string stat = "num_trips_completed";
				int previousStatValue;
				// Running totals are only incremented when the previous value can be read. If the
				// read fails, this trip is not counted, and no pending write is queued for the
				// count.
				if(GetStat(stat, out previousStatValue))
				{
					int newStatValue = previousStatValue + 1;
					SetStat(stat, newStatValue);

					string globalStat = "global_num_trips_completed";
					// The global stat is set to the user's new running total, not incremented
					// separately.
					SetStat(globalStat, newStatValue);
				}
			}

			// Number of wins
			if(wonGame)
			{
				if(Analytics.Instance != null)
				{
					Analytics.changeScreen("WonGame");
				}

				string stat = "num_trips_won";
				int previousStatValue;
				if(GetStat(stat, out previousStatValue))
				{
					int newStatValue = previousStatValue + 1;
					SetStat(stat, newStatValue);

					string globalStat = "global_num_trips_won";
					SetStat(globalStat, newStatValue);
				}
			}
			
			// Finances
			{
				int newStatValue = finalFinances;

				{
					string stat = "min_final_finances";
					int statValue;
					// A failed read is treated as "no record yet", so the new value becomes the
					// minimum. The same min/max pattern repeats for debt, days, cities and
					// distance below.
					if(GetStat(stat, out statValue))
					{
						statValue = Mathf.Min(statValue, newStatValue);
						SetStat(stat, statValue);
					}
					else
					{
						SetStat(stat, newStatValue);
					}
				}
				
				{
					string stat = "max_final_finances";
					int statValue;
					if(GetStat(stat, out statValue))
					{
						statValue = Mathf.Max(statValue, newStatValue);
						SetStat(stat, statValue);
					}
					else
					{
						SetStat(stat, newStatValue);
					}
				}
			}
			
			// Debt
			{
				int newStatValue = debtToBankOnTrip;

				{
					string stat = "min_debt_to_bank_on_trip";
					int statValue;
					if(GetStat(stat, out statValue))
					{
						statValue = Mathf.Min(statValue, newStatValue);
						SetStat(stat, statValue);
					}
					else
					{
						SetStat(stat, newStatValue);
					}
				}

				{
					string stat = "max_debt_to_bank_on_trip";
					int statValue;
					if(GetStat(stat, out statValue))
					{
						statValue = Mathf.Max(statValue, newStatValue);
						SetStat(stat, statValue);
					}
					else
					{
						SetStat(stat, newStatValue);
					}
				}

				{
					string stat = "total_money_borrowed_from_bank";
					int previousStatValue;
					if(GetStat(stat, out previousStatValue))
					{
						// Adds this trip's debt to the lifetime total. Example: a previous total
						// of 12000 plus a debt of 3000 stores 15000 in both the user and global
						// stats.
						int newStatValue2 = previousStatValue + newStatValue;
						SetStat(stat, newStatValue2); 

						string globalStat = "global_total_money_borrowed_from_bank";
						SetStat(globalStat, newStatValue2);
					}
				}
			}
			
			// Days taken
			{
				int newStatValue = scoreForNumberOfDays;

				{
					string stat = "min_number_of_days_for_trip";
					int statValue;
					if(GetStat(stat, out statValue))
					{
						statValue = Mathf.Min(statValue, newStatValue);
						SetStat(stat, statValue);
					}
					else
					{
						SetStat(stat, newStatValue);
					}
				}

				{
					string stat = "max_number_of_days_for_trip";
					int statValue;
					if(GetStat(stat, out statValue))
					{
						statValue = Mathf.Max(statValue, newStatValue);
						SetStat(stat, statValue);
					}
					else
					{
						SetStat(stat, newStatValue);
					}
				}

				{
					string stat = "total_num_days_travelling";
					int statValue;
					if(GetStat(stat, out statValue))
					{
						int newStatValue2 = statValue + newStatValue;
						SetStat(stat, newStatValue2); 

						string globalStat = "global_total_num_days_travelling"; 
						SetStat(globalStat, newStatValue2);
					}
				}
			}
			
			// Number of cities visited
			{
				int newStatValue = numVisitedCities;

				{
					string stat = "min_num_visited_cities";
					int statValue;
					if(GetStat(stat, out statValue))
					{
						statValue = Mathf.Min(statValue, newStatValue);
						SetStat(stat, statValue);
					}
					else
					{
						SetStat(stat, newStatValue);
					}
				}

				{
					string stat = "max_num_visited_cities";
					int statValue;
					if(GetStat(stat, out statValue))
					{
						statValue = Mathf.Max(statValue, newStatValue);
						SetStat(stat, statValue);
					}
					else
					{
						SetStat(stat, newStatValue);
					}
				}

				{
					string stat = "total_num_visited_cities";
					int previousStatValue;
					if(GetStat(stat, out previousStatValue))
					{
						int newStatValue2 = previousStatValue + newStatValue;
						SetStat(stat, newStatValue2);

						string globalStat = "global_total_num_visited_cities";
						SetStat(globalStat, newStatValue2);
					}
				}
			}
			
			// Distance travelled
			{
				string stat = "total_distance_travelled";
				string minStat = "min_distance_travelled_on_trip";
				string maxStat = "max_distance_travelled_on_trip";
				// Distance uses the float overloads of GetStat and SetStat, so these stats must be
				// float stats in the store.
				float newStatValue = surfaceDistanceInMiles;
				
				{
					float statValue;
					if(GetStat(minStat, out statValue))
					{
						statValue = Mathf.Min(statValue, newStatValue);
						SetStat(minStat, statValue);
					}
					else
					{
						SetStat(minStat, newStatValue);
					}
				}
				
				{
					float statValue;
					if(GetStat(maxStat, out statValue))
					{
						statValue = Mathf.Max(statValue, newStatValue);
						SetStat(maxStat, statValue);
					}
					else
					{
						SetStat(maxStat, newStatValue);
					}
				}
				
				{
					float previousStatValue;
					if(GetStat(stat, out previousStatValue))
					{
						float newStatValue2 = previousStatValue + newStatValue;
						SetStat(stat, newStatValue2);

						string globalStat = "global_total_distance_travelled";
						SetStat(globalStat, newStatValue2);
					}
				}
			}

			// Achievements
			GiveAchievement("completed_trip");

			// Needs both zero bank debt and a finish within 80 days.
			if(player.ValueOfInkCounter("debt") == 0 && player.dayNumberAdjustedForDateLine <= 80)
			{
				GiveAchievement ("not_used_bank");
			}
			if(!player.usedAHotel)
			{
				GiveAchievement ("not_used_hotel");
			}
			// Thresholds overlap, so a trip with 32 cities earns both city achievements.
			if(player.numberOfCitiesVisited >= 20)
			{
				GiveAchievement ("20_cities_or_more");
			}
			if(player.numberOfCitiesVisited >= 30)
			{
				GiveAchievement ("30_cities_or_more");
			}
			// Day achievements stack. Example: a 45-day trip earns the 80, 70, 60 and 50 awards
			// but not the 40.
			if(player.dayNumberAdjustedForDateLine <= 80)
			{
				GiveAchievement ("80_days_or_less");
			}
			if(player.dayNumberAdjustedForDateLine <= 70)
			{
				GiveAchievement ("70_days_or_less");
			}
			if(player.dayNumberAdjustedForDateLine <= 60)
			{
				GiveAchievement ("60_days_or_less");
			}
			if(player.dayNumberAdjustedForDateLine <= 50)
			{
				GiveAchievement ("50_days_or_less");
			}
			if(player.dayNumberAdjustedForDateLine <= 40)
			{
				GiveAchievement ("40_days_or_less");
			}

			{
				string stat = "total_distance_travelled";
				float distance;
				// Reads the lifetime distance back from the store after the updates above. No
				// achievement is given if that read fails.
				if(GetStat(stat, out distance))
				{
					const float kDistanceToMoon = 239000.0f;
					if(distance >= kDistanceToMoon)
					{
						GiveAchievement("distance_to_the_moon");
					}
				}
			}

		}
		else
		{
			Utils.Log("StoreWrapper: Skipping updating stats and achievements as debug commands were used for this trip.");
		}
	}

	#endregion // Game Complete

	#region Achievements & Stats

	public void ClearStatsAndAchievements()
	{
		Utils.Log("StoreWrapper: Resetting stats and achievements");
		// Calls the store reset directly, with no debug-build check and no check of its result.
		currentStore.ResetStatsAndAchievements();
	}

	public bool GetAchievement(string achievementName)
	{
		Utils.Store.IStore store = currentStore;
		bool hasAchievement;
		// Returns false both when the player lacks the achievement and when the store cannot
		// answer.
		if(store != null && store.isInitialised && store.GetIfHasAchievement(achievementName, out hasAchievement))
		{
			return hasAchievement;
		}
		return false;
	}

	public void GiveAchievement(string achievementName)
	{
		// The "Awarded" line is logged before the upload is tried, whether or not it succeeds.
		Utils.Log("StoreWrapper: Achievement \"" + achievementName + "\" Awarded!");
		Utils.Store.IStore store = currentStore;
		// Short-circuit order means GiveAchievement is only called on an existing, initialised
		// store. Every other case is queued for a retry.
		if(store != null && store.isInitialised && store.GiveAchievement(achievementName))
		{
			Utils.Log("StoreWrapper: Achievement \"" + achievementName + "\" award uploaded to Backend Store.");
		}
		else
		{
			Utils.Log("StoreWrapper: Achievement \"" + achievementName + "\" award could not be uploaded to Backend Store. Will try again later.");
			_pendingStoreChanges.Add(new PendingAchievementStatChange(achievementName, true));
		}
	}
	
	public void ClearAchievement(string achievementName)
	{
		Utils.Log("StoreWrapper: Achievement \"" + achievementName + "\" Cleared.");
		Utils.Store.IStore store = currentStore;
		if(store != null && store.isInitialised && store.ClearAchievement(achievementName))
		{
			Utils.Log("StoreWrapper: Achievement \"" + achievementName + "\" clear-award uploaded to Backend Store.");
		}
		else
		{
			Utils.Log("StoreWrapper: Achievement \"" + achievementName + "\" clear-award could not be uploaded to Backend Store. Will try again later.");
			// Queued with false, so the retry calls ClearAchievement rather than GiveAchievement.
			_pendingStoreChanges.Add(new PendingAchievementStatChange(achievementName, false));
		}
	}

	public bool GetStat(string statName, out int statValue)
	{
		Utils.Store.IStore store = currentStore;
		if(store != null && store.isInitialised)
		{
			return store.GetStat(statName, out statValue);
		}

		// On an unavailable store the output is 0 and the result is false. Callers in
		// CompletedWorldwideTrip read false as "no previous value".
		statValue = 0;
		Utils.Log("StoreWrapper: Failed to read (int) stat " + statName);
		return false;
	}

	public void SetStat(string statName, int newValue)
	{
		Utils.Log("StoreWrapper: Stat \"" + statName + "\" (int) set to " + newValue + "!");
		Utils.Store.IStore store = currentStore;
		if(store != null && store.isInitialised && store.SetStat(statName, newValue))
		{
			Utils.Log("StoreWrapper: Stat \"" + statName + "\" (int) uploaded to Backend Store.");
		}
		else
		{
			Utils.Log("StoreWrapper: Stat \"" + statName + "\" (int) could not be uploaded to Backend Store. Will try again later.");
			// Each failed call queues its own entry, so repeated sets of one stat queue several
			// entries. They are retried in order, so the latest value is applied last.
			_pendingStoreChanges.Add(new PendingIntStatChange(statName, newValue));
		}
	}
	
	public bool GetStat(string statName, out float statValue)
	{
		Utils.Store.IStore store = currentStore;
		if(store != null && store.isInitialised)
		{
			return store.GetStat(statName, out statValue);
		}

		statValue = 0.0f;
		Utils.Log("StoreWrapper: Failed to read (float) stat " + statName);
		return false;
	}
	
	public void SetStat(string statName, float newValue)
	{
		Utils.Log("StoreWrapper: Stat \"" + statName + "\" (float) set to " + newValue + "!");
		Utils.Store.IStore store = currentStore;
		if(store != null && store.isInitialised && store.SetStat(statName, newValue))
		{
			Utils.Log("StoreWrapper: Stat \"" + statName + "\" (float) uploaded to Backend Store.");
		}
		else
		{
			Utils.Log("StoreWrapper: Stat \"" + statName + "\" (float) could not be uploaded to Backend Store. Will try again later.");
			_pendingStoreChanges.Add(new PendingFloatStatChange(statName, newValue));
		}
	}

	// For debugging only
	public void ResetStatsAndAchievements()
	{
		// Only development builds may reset, and in release builds the call only logs.
		if(UnityEngine.Debug.isDebugBuild)
		{
			if(currentStore.ResetStatsAndAchievements())
			{
				Utils.Log("StoreWrapper: Reset user stats and achievements.");
			}
			else
			{
				Utils.Log("StoreWrapper: Failed to reset user stats and achievements.");
			}
		}
		else
		{
			Utils.Log("StoreWrapper: User stats and achievements can only be reset in a development build.");
		}
	}

	#endregion // Achievements & Stats

	#region Update & Pending Retries

	/// <summary>
	/// Runs every frame. The retry timer inside UploadAnyPendingChanges limits real upload attempts
	/// to one pass a minute.
	/// </summary>
	private void Update()
	{
		UploadAnyPendingChanges();
	}

	void UploadAnyPendingChanges()
	{
		Utils.Store.IStore store = currentStore;
		// Nothing happens while the store is down: the timer is neither advanced nor reset.
		if(store.isInitialised)
		{
			if(_pendingStoreChanges.Count > 0)
			{
				// Uses unscaled time, so pausing or slowing game time does not delay retries.
				_uploadRetryTimer -= Utils.Time.unscaledDeltaTime;
				if(_uploadRetryTimer <= Utils.Time.zero)
				{
					Utils.Log("Retrying upload of pending changes...");

					IList<IPendingStoreDataChange> pendingChanges = new List<IPendingStoreDataChange>();

					// Drains the queue from the front. Changes that ask to be retried are moved to
					// a new list in their original order, and that list then replaces the queue.
					while(_pendingStoreChanges.Count > 0)
					{
						IPendingStoreDataChange pendingChange = _pendingStoreChanges.First();
						if(!pendingChange.ApplyChange())
						{
							pendingChanges.Add(pendingChange);
						}

						_pendingStoreChanges.RemoveAt(0);
					}

					_pendingStoreChanges = pendingChanges;
					// The wait restarts after every pass, even if some changes are still pending.
					_uploadRetryTimer = kUploadRetryDelay;

					if(pendingChanges.Count == 0)
					{
						Utils.Log("Done.");
					}
					else
					{
						Utils.Log(Utils.LogType.Warning, "Could not upload " + pendingChanges.Count + " change(s).");
					}
				}
			}
			else
			{
				// With an empty queue the timer is held at the full delay, so a newly queued
				// change waits a full minute.
				_uploadRetryTimer = kUploadRetryDelay;
			}
		}
	}

	#region Pending Changes

	/// <summary>
	/// A queued store write that can retry itself. UploadAnyPendingChanges drops an entry once
	/// ApplyChange returns true.
	/// </summary>
	interface IPendingStoreDataChange
	{
		// Returns 'true' if removing, 'false' if retry again later
		bool ApplyChange();
	}

	class PendingIntStatChange : IPendingStoreDataChange
	{
		string _statName;
		int _newValue;
		int _numUploadAttemptsLeft;

		public PendingIntStatChange(string statName, int newValue)
		{
			_statName = statName;
			_newValue = newValue;
			// Every entry begins with kMaxUploadAttempts (3) retries. This is on top of the first
			// failed write made by SetStat or GiveAchievement.
			_numUploadAttemptsLeft = kMaxUploadAttempts;
		}

		public bool ApplyChange()
		{
			Utils.Store.IStore store = currentStore;
			if(store != null && store.isInitialised)
			{
				// One attempt is used per call while the store is up. Trace: 3 becomes 2, 1 and 0
				// on three tries, and the fourth call reaches -1 and gives up by returning true.
				_numUploadAttemptsLeft--;
				if(_numUploadAttemptsLeft < 0)
				{
					Utils.Log(Utils.LogType.Warning, "StoreWrapper: Stopping trying to upload change to (int) stat \"" + _statName + "\" after " + kMaxUploadAttempts + " failed attempts.");
					return true;
				}

				if(store.SetStat(_statName, _newValue))
				{
					return true;
				}
			}

			// Returns false when the store is unavailable or rejected the write, and this does not
			// use up an attempt if the store was down.
			return false;
		}
	}

	class PendingFloatStatChange : IPendingStoreDataChange
	{
		string _statName;
		float _newValue;
		int _numUploadAttemptsLeft;

		public PendingFloatStatChange(string statName, float newValue)
		{
			_statName = statName;
			_newValue = newValue;
			_numUploadAttemptsLeft = kMaxUploadAttempts;
		}

		public bool ApplyChange()
		{
			Utils.Store.IStore store = currentStore;
			if(store != null && store.isInitialised)
			{
				// Same counting as the int version: three tries, then the entry is dropped on the
				// fourth call.
				_numUploadAttemptsLeft--;
				if(_numUploadAttemptsLeft < 0)
				{
					Utils.Log(Utils.LogType.Warning, "StoreWrapper: Stopping trying change to upload (float) stat \"" + _statName + "\" after " + kMaxUploadAttempts + " failed attempts.");
					return true;
				}
				
				if(store.SetStat(_statName, _newValue))
				{
					return true;
				}
			}

			return false;
		}
	}

	class PendingAchievementStatChange : IPendingStoreDataChange
	{
		string _achievementName;
		bool _newValue;
		int _numUploadAttemptsLeft;
		
		public PendingAchievementStatChange(string achievementName, bool newValue)
		{
			_achievementName = achievementName;
			_newValue = newValue;
			_numUploadAttemptsLeft = kMaxUploadAttempts;
		}
		
		public bool ApplyChange()
		{
			Utils.Store.IStore store = currentStore;
			if(store != null && store.isInitialised)
			{
				_numUploadAttemptsLeft--;
				if(_numUploadAttemptsLeft < 0)
				{
					Utils.Log(Utils.LogType.Warning, "StoreWrapper: Stopping trying to upload change to achievement \"" + _achievementName + "\" after " + kMaxUploadAttempts + " failed attempts.");
					return true;
				}
				
				// Replays the queued award or clear. The store's result decides whether the entry
				// stays queued.
				if(_newValue)
				{
					return store.GiveAchievement(_achievementName);
				}
				else
				{
					return store.ClearAchievement(_achievementName);
				}
			}
			
			return false;
		}
	}

	#endregion // Pending Changes

	#endregion // Update & Pending Retries

	#region Helpers

	/// <summary>
	/// Looked up again on every access, so a store swapped elsewhere is picked up at once. Nested
	/// change classes use it through this static property.
	/// </summary>
	static Utils.Store.IStore currentStore
	{
		get { return Utils.Store.currentStore; }
	}

	static IGame game
	{
		get { return GameData.Static.game; }
	}

	static IPlayer player
	{
		// Null when there is no game. Members above that read player fields do not check for this.
		get { return game != null ? game.player : null; }
	}

	#endregion // Helpers
}

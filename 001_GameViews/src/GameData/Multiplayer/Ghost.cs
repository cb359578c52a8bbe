using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;
using GameData.Journeys;
using GameData.Multiplayer.Model;
using GameResources.MapData;
using Newtonsoft.Json;

namespace GameData.Multiplayer
{

	/// <summary>
	/// Serialized opt-in: only fields marked JsonProperty are written to and read from disk; the
	/// censored name is worked out again on load and the Parse object is lost.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class Ghost
	{
		public const string kEvent_GhostDidRefresh = "GhostDidRefresh";

		public Ghost()
		{
			// Each constructor takes the next value from a static counter, so ids follow creation
			// order within one run of the game and restart from zero on the next run.
			internalUniqueId = uniqueIdCounter++;
		}

		public Ghost(IRouteHistory history)
		{
			routeHistory = history;
			internalUniqueId = uniqueIdCounter++;
		}

		/// <summary>
		/// Only ever incremented, never reset or decremented, so every Ghost created in a session
		/// gets a distinct id.
		/// </summary>
		static int uniqueIdCounter = 0;	//Used when sorting, to always sort local before multiplayer and in a uniform way

		/// <summary>
		/// Matched as lowercase substrings of the lowercased name, so short entries also reject
		/// longer names that merely contain them.
		/// </summary>
		static readonly IList<string> _bannedWords = new List<string>() { "anal","anus","arse","ass","balls","bastard","bitch","b1tch","biatch","bloody","blowjob","blow job","bl0w","bollock","b0llock","boll0ck","b0ll0ck","bollok","b0llok","boll0k","b0ll0k","boner","b0ner","boob","b0ob","bo0b","b00b","bugger","bum","butt","clitoris","cl1toris","clitor1s","cl1tor1s","clit0ris","cl1t0ris","clit0r1s","cl1t0r1s","cock","c0ck","coon","crap","cunt","damn","dick","d1ck","dildo","d1ldo","dyke","fag","feck","fellate","fellatio","fellat1o","felching","fuck","f u c k","f_u_c_k","fudgepacker","fudge packer","fudge_packer","flange","f1ange","Goddamn","God damn","hell","homo","h0mo","hom0","h0m0","jerk","jizz","j1zz","knob","kn0b","labia","lab1a","lmao","lma0","lmfao","lmfa0","muff","nigger","n1gger","nigga","n1gga","nob","penis","pen1s","piss","p1ss","poop","p0op","po0p","p00p","prick","pr1ck","pube","pussy","queer","scrotum","scr0tum","sex","shit","s hit","s h1t","s_hit","s_h1t","sh1t","slut","s1ut","smegma","spunk","tit","t1t","tosser","t0sser","turd","twat","vagina","vag1na","wank","whore","wh0re","wtf" };

		/// <summary>
		/// A DateTime of zero ticks marks "never downloaded"; LastUpdatedString maps it to null and
		/// SetLastUpdatedString maps null back to it.
		/// </summary>
		static readonly DateTime kInvalidUpdateTime = new DateTime(0);

		/// <summary>
		/// The route which the player undertook during this particular Game.
		/// </summary>
		[JsonProperty]
		IRouteHistory _routeHistory;
		public IRouteHistory routeHistory {
			get {
				return _routeHistory;
			}
			set {
				_routeHistory = value;
			}
		}

		/// <summary>
		/// Any money, health, or other incidents like losing/renaming suitcases which happened during the trip. May be null if a separate query for these must be done.
		/// </summary>
		[JsonProperty]
		IList<IIncident> _incidents = new List<IIncident>();
		public IList<IIncident> incidents {
			get {
				// Hands out a read-only view, so callers cannot add incidents; a null list stays
				// null, which FetchIncidentsAsync treats as "not fetched yet".
				return _incidents != null ? _incidents.AsReadOnly() : null;
			}
			set {
				_incidents = value;
			}
		}

		/// <summary>
		/// Optionally the name of the real world city/suburb/town the player is currently at (assuming they were led there rather than walking/mute).
		/// </summary>
		[JsonProperty]
		string _realWorldLocationName;
		public string realWorldLocationName {
			get {
				return _realWorldLocationName;
			}
			set {
				_realWorldLocationName = value;
			}
		}

		/// <summary>
		/// The update time of our object the last time it was downloaded from Parse.
		/// </summary>
		[JsonProperty]
		DateTime _lastUpdated = kInvalidUpdateTime;
		public DateTime lastUpdated {
			get {
				return _lastUpdated;
			}
			set {
				_lastUpdated = value;
			}
		}

		/// <summary>
		/// The Parse objectId for the Playthrough, or null for an offline player
		/// </summary>
		public string parsePlaythroughId {
			get {
				return parsePlaythrough != null ? parsePlaythrough.ObjectId : null;
			}
		}

		/// <summary>
		/// The Parse object this Ghost was constructed from
		/// </summary>
		public ParseObject parsePlaythrough {
			get;
			set;
		}

		/// <summary>
		/// Set when the trip is completed. If false, the player may be dead or lost
		/// </summary>
		[JsonProperty]
		bool _completedTrip;
		public bool completedTrip {
			get {
				return _completedTrip;
			}
			set {
				_completedTrip = value;
			}
		}

		/// <summary>
		/// The player has died 
		/// </summary>
		[JsonProperty]
		bool _haveDied;
		public bool haveDied {
			get {
				return _haveDied;
			}
			set {
				_haveDied = value;
			}
		}


		/// <summary>
		/// The latest coordinates the player was last at on their journey
		/// </summary>
		[JsonProperty]
		Vector2 _coordinates;
		public Vector2 coordinates {
			get {
				return _coordinates;
			}
			set {
				_coordinates = value;
			}
		}

		/// <summary>
		/// The latest clockTime the player was last at on their journey
		/// </summary>
		[JsonProperty]
		Utils.Time _time;
		public Utils.Time time {
			get {
				return _time;
			}
			set {
				_time = value;
			}
		}

		public int numberOfDays {
			get {
				// The day count uses whichever is later, the route's end or the last incident, so
				// incidents must be kept sorted by clockTime.
				Utils.Time rEndTime = routeHistory.endTime;
				IIncident maxIncident = incidents.LastOrDefault();

				if (maxIncident != null && maxIncident.clockTime > rEndTime) {
					rEndTime = maxIncident.clockTime;
				}

				int days = (int)rEndTime.days;

				// A trip across the date line is counted one day shorter.
				if (routeHistory.crossesDateLine) {
					days--;
				}

				return days;
			}
		}

		string _censoredPlayerName;

		/// <summary>
		/// The name of the player
		/// </summary>
		[JsonProperty]
		string _playerName;
		public string playerName {
			get {
				// Returns null when the name contained a banned word, so callers must handle a
				// null name even if one was set.
				return _censoredPlayerName;
			}
			set {
				_playerName = value;
				// The censored copy is not serialized; OnDeserialized works it out again.
				_censoredPlayerName = CensorPlayerName(value);
			}
		}

		[System.Runtime.Serialization.OnDeserialized]
		void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			_censoredPlayerName = CensorPlayerName(_playerName);
		}

		public string uncensoredName {
			get {
				return _playerName;
			}
		}

		/// <summary>
		/// Whether we have the playthrough saved offline. This is true for the local player's completed games, and for multiplayer ghosts (if they're downloaded)
		/// </summary>
		[JsonProperty]
		bool _savedOffline;
		public bool savedOffline {
			get {
				return _savedOffline;
			}
			set {
				_savedOffline = value;
			}
		}

		/// <summary>
		/// Whether this ghost is actually the local player's uncompleted game (or a copy of it).
		/// </summary>
		[JsonProperty]
		bool _isLocalPlayer;
		public bool isLocalPlayer {
			get {
				return _isLocalPlayer;
			}
			set {
				_isLocalPlayer = value;
			}
		}

		/// <summary>
		/// If isLocalPlayer == true, an index into the User's history of PlayerProgress which indicates which PlayerProgress record this Ghost corresponds to. 
		/// For instance if this is user's 5th attempt at the route, then this Ghost will have a completionIndex of 4.
		/// </summary>
		[JsonProperty]
		int _completionIndex;
		public int completionIndex {
			get {
				return _completionIndex;
			}
			set {
				_completionIndex = value;
			}
		}

		/// <summary>
		/// Scans backwards for the newest incident at or before the clock's current time; this
		/// needs incidents in ascending clockTime order. Returns null before the first incident.
		/// </summary>
		public IIncident latestIncident {
			get {
				Utils.Time currTime = clock.currentTime;
				int theIncidentsCount = incidents.Count;

				for (int i = theIncidentsCount - 1; i >= 0; --i) {
					var incident = incidents[i];

					if (incident.clockTime <= currTime) {
						return incident;
					}
				}

				return null;
			}
		}

		public MoneyValue latestMoney {
			get {
				var incident = latestIncident;

				if (incident != null) {
					return incident.money;
				}

				// With no incident yet, a traveller is reported as starting with 4000 pounds.
				return MoneyValue.ForPounds(4000);
			}
		}

		public int latestHealth {
			get {
				var incident = latestIncident;

				if (incident != null) {
					return incident.health;
				}

				// With no incident yet, a traveller is reported at full health, 100.
				return 100;
			}
		}

		/// <summary>
		/// The map coordinates of the player's current game at the current time, interpolated from where they were on their journey at this point
		/// </summary>
		public Vector2 coordinatesAtCurrentTime {
			get {
				return routeHistory.CoordinatesAtClockTime(clock.currentTime);
			}
		}

		/// <summary>
		/// The name of the transport mode of the last journey a player was on at the clock's current time. Can be null.
		/// </summary>
		public string transportTypeAtCurrentTime {
			get {
				var item = routeHistory.HistoryItemAtTime(clock.currentTime);

				if (item != null && item.journey.info != null) {
					return item.journey.info.transportType;
				}
				return null;
			}
		}

		/// <summary>
		/// All journeys on this ghost's route. 
		/// </summary>
		public IList<IJourneyInfo> journeysOnRoute {
			get {
				return routeHistory.journeysOnRoute;
			}
		}

		/// <summary>
		/// Lower values sort first. For example, id 3 as local player gives -497 and id 3 saved
		/// offline gives -197, so the offsets beat creation order while fewer than about 200 ghosts
		/// exist.
		/// </summary>
		public int valueForSorting {
			get {
				int val = internalUniqueId;

				if (isLocalPlayer) {
					val -= 500;
				}
				else if (savedOffline) {
					val -= 200;
				}

				return val;
			}
		}

		public int internalUniqueId {
			get;
			private set;
		}

		public string Validate()
		{
			if (routeHistory == null || routeHistory.isEmpty) {
				return "Route history is empty";
			}

			return routeHistory.Validate();
		}

		public void FetchIncidentsAsync(Action<IList<IIncident>> completionBlock)
		{
			// Incidents already present are passed back at once; otherwise they are fetched and
			// stored before the callback runs.
			if (incidents != null) {
				completionBlock(incidents);
			}
			else {
				multiplayerData.AsyncFetchIncidentsForGhost(this, ((newIncidents) => {
					incidents = newIncidents;
					completionBlock(incidents);
				}));
			}
		}

		public void RefreshFromCloud()
		{
			// The continuation does not check parseResult, so the ghost is rebuilt and the event
			// raised even when the fetch failed.
			parsePlaythrough.FetchAsync().ContinueWith((parseResult) => {
				UpdateFromParseObject(parsePlaythrough);
				DynamicEvent.Raise(kEvent_GhostDidRefresh);

				if (this.savedOffline) {
					multiplayerData.UpdateGhost(this);
				}
			});
		}

		string DateTimeToConsistentFormattedString(DateTime dateTime)
		{
			System.Globalization.CultureInfo oldCultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Globalization.CultureInfo newCultureInfo = new System.Globalization.CultureInfo("en-GB");

			// Formats with en-GB by swapping the thread culture and restoring it, so the stored
			// string reads the same whatever the device locale.
			System.Threading.Thread.CurrentThread.CurrentCulture = newCultureInfo;
			var dateString = dateTime.ToString();
			System.Threading.Thread.CurrentThread.CurrentCulture = oldCultureInfo;

			return dateString;
		}

		DateTime ConsistentFormattedStringToDateTime(string formattedDateTime)
		{
			IFormatProvider culture = new System.Globalization.CultureInfo("en-GB", false);
			// Parses with the same en-GB culture used for formatting, and converts to UTC.
			var parsedDateTime = DateTime.Parse(formattedDateTime, culture, System.Globalization.DateTimeStyles.AdjustToUniversal);

			return parsedDateTime;
		}

		string LastUpdatedString()
		{
			if (lastUpdated != kInvalidUpdateTime) {
				return DateTimeToConsistentFormattedString(lastUpdated);
			}
			else {
				return null;
			}
		}

		void SetLastUpdatedString(string lastUpdatedStr)
		{
			if (lastUpdatedStr != null) {
				lastUpdated = ConsistentFormattedStringToDateTime(lastUpdatedStr);
			}
			else {
				lastUpdated = kInvalidUpdateTime;
			}
		}

		public override bool Equals(object theObject)
		{
			if (theObject is Ghost) {
				Ghost otherItem = (Ghost)theObject;

				// Two ghosts with Parse ids are equal by that id; two local-player ghosts without
				// one are equal by completionIndex; anything else uses reference equality.
				// GetHashCode follows the same order.
				if (!String.IsNullOrEmpty(otherItem.parsePlaythroughId) && !string.IsNullOrEmpty(parsePlaythroughId)) {
					return otherItem.parsePlaythroughId == parsePlaythroughId;
				}

				if (otherItem.isLocalPlayer && this.isLocalPlayer && String.IsNullOrEmpty(otherItem.parsePlaythroughId) && String.IsNullOrEmpty(parsePlaythroughId)) {
					return otherItem.completionIndex == this.completionIndex;
				}
			}

			return base.Equals(theObject);
		}

		public override int GetHashCode()
		{
			if (!String.IsNullOrEmpty(parsePlaythroughId)) {
				return parsePlaythroughId.GetHashCode();
			}

			if (this.isLocalPlayer) {
				return this.completionIndex.GetHashCode();
			}
			else {
				return base.GetHashCode();
			}
		}

		public static Ghost GhostWithPlaythroughParseObject(ParseObject parseObject)
		{
			Ghost ghost = null;

			try {
				// Any exception while reading the Parse object, such as a missing field, is logged
				// and gives null instead of reaching the caller.
				ghost = new Ghost(parseObject);
			}
			catch (Exception exception) {
				Utils.Log(Utils.LogType.Warning, "Failed to read Ghost from parseObject (" + parseObject.ObjectId + "). Error was: " + exception);
				ghost = null;
			}

			if (ghost != null) {
				var validationErrorString = ghost.Validate();

				// A ghost that reads but fails Validate is also dropped, so callers get either a
				// valid ghost or null.
				if (validationErrorString != null) {
					Utils.Log(Utils.LogType.Warning, "Invalid Ghost produced from parseObject (" + parseObject.ObjectId + "). Error was: " + validationErrorString);
					return null;
				}
				else {
					return ghost;
				}
			}

			return null;
		}

		Ghost(ParseObject parsePlaythroughObj)
		{
			internalUniqueId = uniqueIdCounter++;
			UpdateFromParseObject(parsePlaythroughObj);
		}

		void UpdateFromParseObject(ParseObject playthrough)
		{
			//Route History
			var historyData = playthrough.Get<IDictionary<string, object>>("routeHistory");
			routeHistory = RouteHistory.CreateFromParseData(historyData);

			//Parse Has-Many relationship containing incidents.
			//We only need the parseObject in case we need to fetch them manually later
			this.parsePlaythrough = playthrough;

			//Last Updated
			var playthroughUpdatedDate = playthrough.UpdatedAt;
			// A missing UpdatedAt becomes the invalid-time marker.
			lastUpdated = playthroughUpdatedDate.HasValue ? playthroughUpdatedDate.Value : kInvalidUpdateTime;

			//Completed Trip
			completedTrip = playthrough.Get<bool>("completedTrip");

			//Name - CensorPlayerName() will be called here, and the censored name will be in _censoredPlayerName
			playerName = playthrough.ContainsKey("playerName") ? playthrough.Get<string>("playerName") : null;

			//Is Local Player
			ParseUser user = playthrough.Get<ParseUser>("user");
			// Compares with the signed-in user, so this needs ParseUser.CurrentUser to be set. It
			// only ever sets the flag true, never clears it.
			if ((user.ObjectId != null) && (user.ObjectId == ParseUser.CurrentUser.ObjectId)) {
				isLocalPlayer = true;
			}

			//Coordinates
			var parseCoordinates = playthrough.Get<IList<float>>("coordinates");
			// Expects at least two floats; fewer throws, which GhostWithPlaythroughParseObject
			// catches.
			coordinates = new Vector2(parseCoordinates[0], parseCoordinates[1]);

			time = Utils.Time.ForMinutes(playthrough.Get<float>("clockTime"));
		}

		static string CensorPlayerName(string playerName)
		{
			if (playerName != null) {
				string name_lower = playerName.ToLower();

				foreach (var bannedWord in _bannedWords) {
					// Substring matching means a name only needs to contain a banned word to be
					// blanked to null.
					if (name_lower.Contains(bannedWord)) {
						return null;
					}
				}
			}

			return playerName;
		}

		//==========================================================================
		#region Private methods

		string Description()
		{
			return string.Format("<Ghost: id={0}>", internalUniqueId);
		}

		static IClock clock {
			get {
				return Static.clock;
			}
		}

		static IMultiplayerData multiplayerData {
			get {
				return Static.multiplayerData;
			}
		}

		#endregion Private methods
	}
}

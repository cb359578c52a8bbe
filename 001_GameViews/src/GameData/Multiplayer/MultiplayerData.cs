/*
 * Connects the game to the online multiplayer service. Once logged in, it creates two objects on
 * demand: an uploader for the player's own incidents and playthroughs, and a collection holding
 * other players' ghosts and incidents. Its public calls forward to those two objects. Awake wires
 * up listeners that re-raise the collection's update events under new names, turn a login into a
 * refresh request, and record an incident for each high-priority game event. Update drives the
 * collection every frame and carries out any pending refresh there, so Refresh only sets a flag.
 * Before login, the accessors return null or empty lists and the forwarding calls do nothing, but
 * local incidents are still kept in memory.
 */
using GameData.Multiplayer.Parse;
using Parse;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace GameData.Multiplayer
{
	public class MultiplayerData : MonoBehaviour, IMultiplayerData
	{
		SaveUploader _parseSaveUploader = null;
		MultiplayerCollection _multiplayerCollection = null;
		IList<IIncident> _localIncidents = new List<IIncident>();

		DynamicEventHelper _eventHelper = new DynamicEventHelper();
		/// <summary>
		/// Set by Refresh, including through the login event. It is cleared only by an Update that
		/// runs while logged in, so a refresh requested before login waits until a session exists.
		/// </summary>
		bool _tryMultiplayerRefresh = false;
		
		void Awake()
		{
			_eventHelper.AddListener( "MultiplayerCollectionPlayersUpdated", (source, data) =>
			{
				DynamicEvent.Raise("MultiplayerPlayersUpdated");
			});
			_eventHelper.AddListener( "MultiplayerCollectionIncidentsUpdated", (source, data) =>
			{
				DynamicEvent.Raise("MultiplayerIncidentsUpdated");
			});
			_eventHelper.AddListener( "MultiplayerLoggedIn", (source, data) =>
			{
				OnMultiplayerLoggedIn();
			});
			// The player's own incidents: each high-priority event records one, with the event's text.
			foreach (var gameEvent in IncidentBase.highPriorityEvents)
			{
				_eventHelper.AddListener( gameEvent, (source, data) =>
				{
					AddLocalIncident( PlayerIncident( gameEvent, data.data.GetOrDefault( "text" ) as string ) );
				});
			}
		}
		
		/// <summary>
		/// Drops every listener added in Awake, so the event system keeps no callbacks into a
		/// destroyed component.
		/// </summary>
		void OnDestroy()
		{
			_eventHelper.RemoveAllListeners();
		}
		
#region Platform (Akamai/Parse) Abstraction
		public void InitiateLogin()
		{
			AutomaticUserCreation.InitiateLogin();
		}
		
		public bool isLoggedIn
		{
			get {
				return AutomaticUserCreation.isLoggedIn;
			}
		}

		void Update()
		{
			if (isLoggedIn)
			{
				// Goes through the property, so the collection is created on the first logged-in
				// frame and its update runs before any pending refresh.
				multiplayerCollection.Update();
				if (_tryMultiplayerRefresh)
				{
					multiplayerCollection.TriggerRefresh();
					_tryMultiplayerRefresh = false;
				}
			}
		}
#endregion

		public void Reset()
		{
			if (multiplayerCollection != null)
			{
				multiplayerCollection.Reset();
			}
		}
		public void Refresh()
		{
			_tryMultiplayerRefresh = true;
		}
		
		public void AddLocalIncident( IIncident incident )
		{
			// Stored even when no uploader can be made, because the player is logged out or
			// Constants.kEnableSaveToParse is off. In that case localIncidents still includes it,
			// but the upload is not retried later.
			_localIncidents.Add( incident );
			
			// Post incidents to parse
			var parseS = parseSaveUploader;
			if (parseS != null)
			{
				parseS.UploadIncident(incident);
			}
		}
		
		public IList<IIncident> remoteIncidents
		{
			get {
				var m = multiplayerCollection;
				// The logged-out fallback is a fresh empty list on each call, while the logged-in
				// case returns the collection's own list.
				return (m == null) ? new List<IIncident>() : (m.ambientIncidents);
			}
		}
		
		public IList<IIncident> localIncidents
		{
			get {
				// A read-only view over the current list, not a copy: it shows incidents added
				// later, but a view taken before StartNewPlaythrough keeps showing the old list.
				return new System.Collections.ObjectModel.ReadOnlyCollection<IIncident>(_localIncidents);
			}
		}

		public void StartNewPlaythrough()
		{
			// A new list, so ghosts of the trip before keep theirs.
			_localIncidents = new List<IIncident>();
			var parseS = parseSaveUploader;
			if (parseS != null)
			{
				parseS.StartNewPlaythrough();
			}
		}

		public void UploadUpdatedPlaythrough(Ghost ghost)
		{
			var parseS = parseSaveUploader;
			if (parseS != null)
			{
				parseS.UploadUpdatedPlaythrough(ghost);
			}
		}

		public global::Parse.ParseObject currentPlaythrough
		{
			get {
				var parse = this.parseSaveUploader;
				return (parse != null) ? parse.currentPlaythrough : null;
			}
		}

		public string currentPlaythroughId
		{
			get {
				var parse = this.parseSaveUploader;
				return (parse != null) ? parse.currentPlaythroughObjectId : null;
			}
		}

		public Ghost MostRecentLocalCompletedPlaythrough()
		{
			var m = multiplayerCollection;
			return (m == null) ? null : m.MostRecentLocalCompletedPlaythrough();
		}
		public void AddGhost(Ghost ghost)
		{
			var m = multiplayerCollection;
			if (m != null)
				m.AddGhost(ghost);
		}
		public void UpdateGhost(Ghost ghost)
		{
			var m = multiplayerCollection;
			if (m != null)
				m.UpdateGhost(ghost);
		}
		public void RemoveGhost(Ghost ghost)
		{
			var m = multiplayerCollection;
			if (m != null)
				m.RemoveGhost(ghost);
		}
		public void AsyncFetchIncidentsForGhost(Ghost ghost, System.Action<IList<IIncident>> resultHandler)
		{
			var m = multiplayerCollection;
			if (m != null)
				m.AsyncFetchIncidentsForGhost(ghost, (IList<IIncident> mutableIncidents) =>
				{
					// Passes the handler a new list copied from the collection's result. When
					// logged out, the handler runs at once with an empty list instead of
					// asynchronously.
					resultHandler(mutableIncidents.ToList());
				});
			else
				resultHandler(new List<IIncident>());
		}
		public IList<Ghost> ghosts
		{
			get {
				return (multiplayerCollection == null) ? new List<Ghost>() : multiplayerCollection.ghosts;
			}
		}
		
		SaveUploader parseSaveUploader
		{
			get
			{
				// Creation needs both the build-time switch and a live login, so callers get null
				// until then. Once created, the uploader is kept for the component's lifetime,
				// even after a logout.
				if ((_parseSaveUploader == null) && Constants.kEnableSaveToParse && this.isLoggedIn)
				{
					_parseSaveUploader = new SaveUploader();
				}
				return _parseSaveUploader;
			}
		}

		MultiplayerCollection multiplayerCollection
		{
			get
			{
				if ((_multiplayerCollection == null) && this.isLoggedIn)
				{
					_multiplayerCollection = new MultiplayerCollection();
				}
				return _multiplayerCollection;
			}
		}
		
		/// <summary>
		/// An incident of the player as things stand: where, when, how travelling, money, health and day.
		/// </summary>
		static IIncident PlayerIncident( string gameEvent, string text )
		{
			var player = Static.player;
			var coordinates = player.coordinates;
			// Builds a raw server object with the field names ParseIncident reads back, then wraps
			// it. Coordinates are formatted with the invariant culture, so (1.5, -2) becomes
			// "{1.5, -2}" in any locale. Clock minutes and money in pence are cast to int.
			var incident = ParseObject.Create( "Incident" );
			incident["text"] = text;
			incident["coordinates"] = string.Format( System.Globalization.CultureInfo.InvariantCulture, "{{{0}, {1}}}", coordinates.x, coordinates.y );
			incident["clockTime"] = (int)Static.clock.currentTime.minutes;
			incident["transportType"] = player.mostRecentTransportType;
			incident["gameEvent"] = gameEvent;
			incident["moneyInPence"] = (int)player.money.pence;
			incident["health"] = player.health;
			incident["dayAdjustedForDateLine"] = player.dayNumberAdjustedForDateLine;
			return ParseIncident.IncidentWithParseObject( incident );
		}

		void OnMultiplayerLoggedIn()
		{
			this.Refresh();
		}
	}
}

/*
 * Abstract base for incidents: subclasses supply every value, while the base works out the
 * priority alone from the gameEvent name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Parse;
using Newtonsoft.Json;

namespace GameData.Multiplayer
{
	using Journeys;
	using Multiplayer.Model;
	using Game;

	public abstract class IncidentBase : IIncident
	{
		/// <summary>
		/// gameEvent names listed here rank as High priority; any other name ranks as Low.
		/// </summary>
		public static readonly ICollection<string> highPriorityEvents = new HashSet<string>() {
			"StoryReportedIncident",
			"PlayerDidLoseAllSuitcases",
			"PlayerDidLoseSuitcase",
			"IncidentWorthyFoggPresenceChanged",
			"PlayerWentBegging"
		}.AsReadOnly();

		public IncidentPriority incidentPriority {
			get {
				// The match is exact and case-sensitive, so "PlayerDidLoseSuitcase" gives High but
				// "playerdidlosesuitcase" gives Low.
				return highPriorityEvents.Contains(gameEvent) ? IncidentPriority.High : IncidentPriority.Low;
			}
		}

		public abstract string text { get; set; }
		public abstract Vector2 coordinates { get; set; }
		public abstract Utils.Time clockTime { get; set; }
		public abstract string transportType { get; set; }
		public abstract string gameEvent { get; set; }
		public abstract MoneyValue money { get; set; }
		public abstract int health { get; set; }
		public abstract int dayAdjustedForDateLine { get; set; }
		public abstract ParseObject parseObject { get; }
	}
}

// Stand-in for the game's Parse Cloud Code (not in the repository): the cloud functions the game calls, computed from the stored playthroughs and incidents.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Parse
{
	internal static class CloudCode
	{
		const string PlaythroughClassName = "Playthrough";
		/// <summary>The class of the incidents that point at their playthrough ("playthrough").</summary>
		const string IncidentClassName = "Incident";

		public static object Run(string name, IDictionary<string, object> request, string userId)
		{
			switch (name)
			{
				case "refreshFeed":
					return RefreshFeed(request, userId);
				case "incidentsForPlaythrough":
					return IncidentsForPlaythrough((string)request["playthroughId"]);
				default:
					throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: \"" + name + "\"");
			}
		}

		/// <summary>
		/// Other players' playthroughs of the same game seed and a save version in [minVersion, maxVersion],
		/// those nearest the caller's clockTime first (most recently updated among equals), at most
		/// playthroughLimit; and the incidents of all those playthroughs that happened by clockTime, latest
		/// first, at most incidentLimit.
		/// </summary>
		static object RefreshFeed(IDictionary<string, object> request, string userId)
		{
			double clockTime = Convert.ToDouble(request["clockTime"]);
			long minVersion = Convert.ToInt64(request["minVersion"]);
			long maxVersion = Convert.ToInt64(request["maxVersion"]);
			long gameSeed = Convert.ToInt64(request["gameSeed"]);
			Func<JObject, bool> inVersions = row => (long?)row["version"] >= minVersion && (long?)row["version"] <= maxVersion;

			var playthroughs = LocalParseServer.Find(PlaythroughClassName, row =>
				inVersions(row) && (long?)row["gameSeed"] == gameSeed && PointerId(row["user"]) != userId);
			var playthroughIds = new HashSet<string>(playthroughs.Select(row => (string)row["objectId"]));
			var incidents = LocalParseServer.Find(IncidentClassName, row =>
				inVersions(row) && playthroughIds.Contains(PointerId(row["playthrough"])) && (double?)row["clockTime"] <= clockTime);

			return new Dictionary<string, object>
			{
				{ "incidents", ToObjects(IncidentClassName, incidents
					.OrderByDescending(row => (double)row["clockTime"])
					.Take(Convert.ToInt32(request["incidentLimit"]))) },
				{ "playthroughs", ToObjects(PlaythroughClassName, playthroughs
					.OrderBy(row => Math.Abs(((double?)row["clockTime"] ?? double.MaxValue) - clockTime))
					.ThenByDescending(row => (string)row["updatedAt"])
					.Take(Convert.ToInt32(request["playthroughLimit"]))) }
			};
		}

		/// <summary>The incidents that point at the playthrough, in clock-time order.</summary>
		static object IncidentsForPlaythrough(string playthroughId)
		{
			return ToObjects(IncidentClassName, LocalParseServer.Find(IncidentClassName, row => PointerId(row["playthrough"]) == playthroughId)
				.OrderBy(row => (double?)row["clockTime"]));
		}

		static string PointerId(JToken pointer)
		{
			return pointer != null && pointer.Type == JTokenType.Object ? (string)pointer["objectId"] : null;
		}

		static List<object> ToObjects(string className, IEnumerable<JObject> rows)
		{
			return rows.Select(row => (object)ParseObject.FromServerRow(className, row)).ToList();
		}
	}
}

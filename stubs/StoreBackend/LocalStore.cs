// Stand-in for the app-store platform SDK behind Utils.Store.IStore: stats and achievements kept in a JSON file under Application.persistentDataPath, the local user's name as the signed-in name, and an ownership check that never confirms a purchase.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace StoreBackend
{
	public class LocalStore
	{
		/// <summary>
		/// What every ownership check answers. Nobody bought this copy, so it is NotOwned; only a test
		/// may set another answer for itself.
		/// </summary>
		public static Ownership ownershipAnswer = Ownership.NotOwned;

		class Data
		{
			public Dictionary<string, double> stats { get; set; } = new Dictionary<string, double>();
			public Dictionary<string, bool> achievements { get; set; } = new Dictionary<string, bool>();
		}

		Data _data;

		static string path
		{
			get { return Path.Combine(Application.persistentDataPath, "StoreBackend.json"); }
		}

		public bool isInitialised
		{
			get { return _data != null; }
		}

		public string storeName
		{
			get { return "Local"; }
		}

		/// <summary>The signed-in user's name, or null before Initialise.</summary>
		public string userName
		{
			get { return isInitialised ? Environment.UserName : null; }
		}

		public void Initialise()
		{
			_data = File.Exists(path) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path)) : new Data();
		}

		public void ShutDown()
		{
			_data = null;
		}

		/// <summary>Answers on a worker thread, as a platform callback does.</summary>
		public void CheckOwnershipAsync(Action<Ownership> onChecked)
		{
			var answer = ownershipAnswer;
			Task.Run(() => onChecked(answer));
		}

		public bool GetAchievement(string id, out bool achieved)
		{
			achieved = false;
			if (!isInitialised)
			{
				return false;
			}
			_data.achievements.TryGetValue(id, out achieved);
			return true;
		}

		public bool SetAchievement(string id, bool achieved)
		{
			return Change(() => _data.achievements[id] = achieved);
		}

		/// <summary>
		/// A min_ or max_ stat that was never set is not set (false), so the first trip gives its value;
		/// every other stat (the running totals) reads 0 until set, as the stats a store declares start.
		/// False before Initialise.
		/// </summary>
		public bool GetStat(string id, out double value)
		{
			value = 0;
			if (!isInitialised)
			{
				return false;
			}
			return _data.stats.TryGetValue(id, out value) || !id.StartsWith("min_") && !id.StartsWith("max_");
		}

		public bool SetStat(string id, double value)
		{
			return Change(() => _data.stats[id] = value);
		}

		public bool ResetAll()
		{
			return Change(() => _data = new Data());
		}

		bool Change(Action change)
		{
			if (!isInitialised)
			{
				return false;
			}
			change();
			File.WriteAllText(path, JsonSerializer.Serialize(_data));
			return true;
		}
	}
}

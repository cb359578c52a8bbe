// Stand-in for UnityEngine.PlayerPrefs: small typed settings kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
		}

		static Store s_store;
		static string s_file;

		/// <summary>The settings of the current data folder, read from its file when the folder changes.</summary>
		static Store store
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_store == null || file != s_file)
				{
					s_file = file;
					s_store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) : new Store();
				}
				return s_store;
			}
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return store.floats.TryGetValue(key, out float value) ? value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return store.ints.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			store.floats[key] = value;
			Save();
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			store.ints[key] = value;
			Save();
		}

		public static bool HasKey(string key)
		{
			return store.ints.ContainsKey(key) || store.floats.ContainsKey(key);
		}

		/// <summary>Writes the settings to their file (every Set does so too).</summary>
		public static void Save()
		{
			Store current = store;
			File.WriteAllText(s_file, JsonConvert.SerializeObject(current, Formatting.Indented));
		}

		static void Remove(string key)
		{
			store.ints.Remove(key);
			store.floats.Remove(key);
		}

		internal static void Reset()
		{
			s_store = null;
			s_file = null;
		}
	}
}

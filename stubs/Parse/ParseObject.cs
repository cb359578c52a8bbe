// Stand-in for the Parse SDK's ParseObject: a keyed object of a server class, saved to and fetched from the local server stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseObject
	{
		internal const string UserClassName = "_User";

		readonly Dictionary<string, object> _data = new Dictionary<string, object>();
		// Keys set or removed since the last save; a save sends only these, so an object made
		// without data does not wipe the fields it never fetched.
		readonly HashSet<string> _changedKeys = new HashSet<string>();
		internal readonly object mutex = new object();

		/// <summary>
		/// This constructor is internal in this stub, so game code must go through Create; the
		/// Parse SDK's ParseObject(string className) constructor is public.
		/// </summary>
		internal ParseObject(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; private set; }
		public string ObjectId { get; internal set; }
		public DateTime? CreatedAt { get; private set; }
		public DateTime? UpdatedAt { get; private set; }

		public ParseACL ACL
		{
			get { lock (mutex) { return _data.TryGetValue("ACL", out object acl) ? acl as ParseACL : null; } }
			set { this["ACL"] = value; }
		}

		public static ParseObject Create(string className)
		{
			return className == UserClassName ? new ParseUser() : new ParseObject(className);
		}

		public static ParseObject CreateWithoutData(string className, string objectId)
		{
			var obj = Create(className);
			obj.ObjectId = objectId;
			return obj;
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		public object this[string key]
		{
			get
			{
				lock (mutex)
				{
					if (!_data.TryGetValue(key, out object value))
					{
						throw new KeyNotFoundException("Key \"" + key + "\" was not found in this ParseObject.");
					}
					return value;
				}
			}
			set
			{
				lock (mutex)
				{
					_data[key] = value;
					_changedKeys.Add(key);
				}
			}
		}

		public T Get<T>(string key)
		{
			return ParseCodec.ConvertTo<T>(this[key]);
		}

		public bool TryGetValue<T>(string key, out T result)
		{
			result = default(T);
			lock (mutex)
			{
				if (!_data.TryGetValue(key, out object value))
				{
					return false;
				}
				try
				{
					result = ParseCodec.ConvertTo<T>(value);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public bool ContainsKey(string key)
		{
			lock (mutex) { return _data.ContainsKey(key); }
		}

		public void Remove(string key)
		{
			lock (mutex)
			{
				_data.Remove(key);
				_changedKeys.Add(key);
			}
		}

		public Task SaveAsync()
		{
			return Task.Run(() => Save());
		}

		public Task<ParseObject> FetchAsync()
		{
			return Task.Run(() =>
			{
				ApplyServerRow(LocalParseServer.Get(ClassName, ObjectId), true);
				return this;
			});
		}

		internal virtual void Save()
		{
			ApplyServerRow(LocalParseServer.Save(ClassName, ObjectId, TakeChanges()), false);
		}

		/// <summary>The changed fields in the server's form; a removed key is sent as null.</summary>
		internal JObject TakeChanges()
		{
			lock (mutex)
			{
				var changes = new JObject();
				foreach (var key in _changedKeys)
				{
					changes[key] = _data.TryGetValue(key, out object value) ? ParseCodec.Encode(value) : JValue.CreateNull();
				}
				_changedKeys.Clear();
				return changes;
			}
		}

		/// <summary>Takes the id and dates of a stored row, and with replaceData all its fields.</summary>
		internal void ApplyServerRow(JObject row, bool replaceData)
		{
			lock (mutex)
			{
				ObjectId = (string)row["objectId"];
				CreatedAt = DateTime.Parse((string)row["createdAt"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				UpdatedAt = DateTime.Parse((string)row["updatedAt"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				if (replaceData)
				{
					_data.Clear();
					_changedKeys.Clear();
					foreach (var field in row.Properties().Where(p => !LocalParseServer.IsServerField(p.Name)))
					{
						_data[field.Name] = field.Name == "ACL" ? ParseACL.Decode((JObject)field.Value) : ParseCodec.Decode(field.Value);
					}
				}
			}
		}

		internal static ParseObject FromServerRow(string className, JObject row)
		{
			var obj = Create(className);
			obj.ApplyServerRow(row, true);
			return obj;
		}
	}
}

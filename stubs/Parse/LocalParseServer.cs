// Stand-in for the Parse server: users, objects, files and analytics events kept in JSON files in a folder under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Parse
{
	/// <summary>
	/// One file per class ("Playthrough.json": objectId → row), saved files under "files/", and the
	/// logged-in user's id in "_Session.json". Calls come from worker threads, so each takes the lock.
	/// </summary>
	internal static class LocalParseServer
	{
		static readonly object sync = new object();

		public static string folder
		{
			get { return Path.Combine(Application.persistentDataPath, "ParseServer"); }
		}

		public static bool IsServerField(string name)
		{
			return name == "objectId" || name == "createdAt" || name == "updatedAt" || name == "password";
		}

		/// <summary>Creates the row when objectId is null, else updates it; a null value removes the field.</summary>
		public static JObject Save(string className, string objectId, JObject changes)
		{
			lock (sync)
			{
				var table = Load(className);
				var now = DateTime.UtcNow.ToString("o");
				JObject row;
				if (objectId == null)
				{
					// The id is the first ten hex digits of a new GUID, whereas the Parse server
					// makes ten-character ids from letters and digits.
					objectId = Guid.NewGuid().ToString("N").Substring(0, 10);
					row = new JObject { ["objectId"] = objectId, ["createdAt"] = now };
					table[objectId] = row;
				}
				else
				{
					row = table[objectId] as JObject ?? throw NotFound(className, objectId);
				}
				foreach (var change in changes.Properties())
				{
					if (change.Value.Type == JTokenType.Null)
					{
						row.Remove(change.Name);
					}
					else
					{
						row[change.Name] = change.Value;
					}
				}
				row["updatedAt"] = now;
				Write(className, table);
				return WithoutPassword(row);
			}
		}

		public static JObject Get(string className, string objectId)
		{
			lock (sync)
			{
				// The row comes back whatever ACL was saved with it, whereas the Parse server
				// answers object not found when the caller may not read it.
				var row = objectId != null ? Load(className)[objectId] as JObject : null;
				return WithoutPassword(row ?? throw NotFound(className, objectId));
			}
		}

		/// <summary>
		/// Every row the filter passes comes back, with no cap and whatever its ACL, whereas a
		/// Parse server query returns at most 100 rows unless a limit is set and leaves out rows
		/// the caller may not read.
		/// </summary>
		public static List<JObject> Find(string className, Func<JObject, bool> filter)
		{
			lock (sync)
			{
				return Load(className).Properties().Select(p => WithoutPassword((JObject)p.Value)).Where(filter).ToList();
			}
		}

		public static JObject SignUp(string username, string password, JObject fields)
		{
			if (string.IsNullOrEmpty(username))
			{
				throw new ParseException(ParseException.ErrorCode.UsernameMissing, "Cannot sign up user with an empty name.");
			}
			if (string.IsNullOrEmpty(password))
			{
				throw new ParseException(ParseException.ErrorCode.PasswordMissing, "Cannot sign up user with an empty password.");
			}
			lock (sync)
			{
				if (Load(ParseObject.UserClassName).Properties().Any(p => (string)p.Value["username"] == username))
				{
					throw new ParseException(ParseException.ErrorCode.UsernameTaken, "Account already exists for this username.");
				}
				fields["username"] = username;
				fields["password"] = Hash(password);
				return Save(ParseObject.UserClassName, null, fields);
			}
		}

		public static JObject LogIn(string username, string password)
		{
			lock (sync)
			{
				var row = Load(ParseObject.UserClassName).Properties().Select(p => (JObject)p.Value)
					.FirstOrDefault(r => (string)r["username"] == username && (string)r["password"] == Hash(password ?? ""));
				return WithoutPassword(row ?? throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Invalid username/password."));
			}
		}

		/// <summary>The session outlives the run, as the SDK keeps it on the device; null when nobody is logged in.</summary>
		public static JObject LoadSessionUser()
		{
			lock (sync)
			{
				var path = Path.Combine(folder, "_Session.json");
				var userId = File.Exists(path) ? (string)JObject.Parse(File.ReadAllText(path))["user"] : null;
				var row = userId != null ? Load(ParseObject.UserClassName)[userId] as JObject : null;
				return row != null ? WithoutPassword(row) : null;
			}
		}

		public static void StoreSessionUser(string userId)
		{
			lock (sync)
			{
				Directory.CreateDirectory(folder);
				File.WriteAllText(Path.Combine(folder, "_Session.json"), new JObject { ["user"] = userId }.ToString());
			}
		}

		public static Uri SaveFile(string name, byte[] data)
		{
			var files = Path.Combine(folder, "files");
			Directory.CreateDirectory(files);
			var path = Path.Combine(files, Guid.NewGuid().ToString("N") + "-" + Path.GetFileName(name));
			File.WriteAllBytes(path, data);
			return new Uri(path);
		}

		public static void TrackEvent(string name, IDictionary<string, string> dimensions)
		{
			Save("_Event", null, new JObject { ["name"] = name, ["dimensions"] = ParseCodec.Encode(dimensions) });
		}

		static JObject Load(string className)
		{
			var path = Path.Combine(folder, className + ".json");
			if (!File.Exists(path))
			{
				return new JObject();
			}
			using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(path))) { DateParseHandling = DateParseHandling.None })
			{
				return JObject.Load(reader);
			}
		}

		static void Write(string className, JObject table)
		{
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, className + ".json"), table.ToString());
		}

		static JObject WithoutPassword(JObject row)
		{
			var copy = (JObject)row.DeepClone();
			copy.Remove("password");
			return copy;
		}

		static string Hash(string password)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
		}

		static ParseException NotFound(string className, string objectId)
		{
			return new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + className + " object with id " + objectId + ".");
		}
	}
}

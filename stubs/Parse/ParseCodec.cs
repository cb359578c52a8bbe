// Stand-in for the Parse SDK's value encoding: values to and from the server's JSON form, and the conversions Get<T> makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Parse
{
	internal static class ParseCodec
	{
		/// <summary>Objects are sent as pointers, files as name and URL, lists and dictionaries element by element.</summary>
		public static JToken Encode(object value)
		{
			switch (value)
			{
				case null:
					return JValue.CreateNull();
				case ParseObject obj:
					return new JObject { ["__type"] = "Pointer", ["className"] = obj.ClassName, ["objectId"] = obj.ObjectId };
				case ParseFile file:
					return new JObject { ["__type"] = "File", ["name"] = file.Name, ["url"] = file.Url?.AbsoluteUri };
				case ParseACL acl:
					return acl.Encode();
				case string text:
					return new JValue(text);
				case IDictionary dictionary:
					var jObject = new JObject();
					foreach (DictionaryEntry entry in dictionary)
					{
						jObject[(string)entry.Key] = Encode(entry.Value);
					}
					return jObject;
				case IEnumerable list:
					return new JArray(list.Cast<object>().Select(Encode));
				default:
					// DateTime and any other value fall through to JToken.FromObject here, whereas
					// the Parse SDK wraps a date as an object with "__type" "Date" and an "iso"
					// string.
					return JToken.FromObject(value);
			}
		}

		/// <summary>Numbers come back as long or double, lists as List&lt;object&gt;, dictionaries as Dictionary&lt;string, object&gt;.</summary>
		public static object Decode(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Null:
					return null;
				case JTokenType.Array:
					return token.Select(Decode).ToList();
				case JTokenType.Object:
					var jObject = (JObject)token;
					// Only Pointer and File are recognised in this stub; a Date, Bytes or GeoPoint
					// object decodes as a plain dictionary, unlike the Parse SDK, which turns them
					// back into their types.
					switch ((string)jObject["__type"])
					{
						case "Pointer":
							return ParseObject.CreateWithoutData((string)jObject["className"], (string)jObject["objectId"]);
						case "File":
							return new ParseFile((string)jObject["name"], new Uri((string)jObject["url"]));
					}
					return jObject.Properties().ToDictionary(p => p.Name, p => Decode(p.Value));
				case JTokenType.Integer:
					return (long)token;
				case JTokenType.Float:
					return (double)token;
				default:
					return ((JValue)token).Value;
			}
		}

		public static T ConvertTo<T>(object value)
		{
			return (T)ConvertTo(value, typeof(T));
		}

		/// <summary>Numbers convert between numeric types; lists and dictionaries convert element by element.</summary>
		static object ConvertTo(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			if (type.IsGenericType && value is IEnumerable)
			{
				var arguments = type.GetGenericArguments();
				if (arguments.Length == 1 && type.IsAssignableFrom(typeof(List<>).MakeGenericType(arguments)))
				{
					var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(arguments));
					foreach (var item in (IEnumerable)value)
					{
						list.Add(ConvertTo(item, arguments[0]));
					}
					return list;
				}
				if (arguments.Length == 2 && value is IDictionary source && type.IsAssignableFrom(typeof(Dictionary<,>).MakeGenericType(arguments)))
				{
					var dictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(arguments));
					foreach (DictionaryEntry entry in source)
					{
						dictionary.Add(entry.Key, ConvertTo(entry.Value, arguments[1]));
					}
					return dictionary;
				}
			}
			return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
		}
	}
}

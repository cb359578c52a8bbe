/*
 * Parses JSON text with Json.NET and turns the resulting token tree into plain .NET values,
 * recursing through objects and arrays.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public static partial class Utils
{
    public static class JSON
    {
        public static JToken Deserialise(string json)
        {
            return JToken.Parse(json);
        }

        /// <summary>
        /// Plain values: objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;,
        /// numbers long or double, and strings, bools and null stay as they are.
        /// </summary>
        public static object ToObject(JToken token)
        {
            // Containers recurse, so nested JSON becomes nested dictionaries and lists.
            switch (token.Type)
            {
            case JTokenType.Object:
                var dictionary = new Dictionary<string, object>();
                foreach (var property in (JObject)token)
                    dictionary[property.Key] = ToObject(property.Value);
                return dictionary;
            case JTokenType.Array:
                var list = new List<object>();
                foreach (var element in (JArray)token)
                    list.Add(ToObject(element));
                return list;
            case JTokenType.Integer:
                // Every integer becomes a long, so 3 comes back as 3L; Utils.Convert.ChangeType
                // can narrow it.
                return token.Value<long>();
            case JTokenType.Float:
                return token.Value<double>();
            case JTokenType.Null:
            case JTokenType.Undefined:
                return null;
            default:
                // Strings, booleans and other value kinds return the raw value the JValue holds.
                return ((JValue)token).Value;
            }
        }
    }
}

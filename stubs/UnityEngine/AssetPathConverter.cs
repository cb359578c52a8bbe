// Stand-in internal: in a ScriptableObject asset's JSON, a reference to another asset (a Sprite, ...) is its Resources path.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
	internal sealed class AssetPathConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return typeof(Object).IsAssignableFrom(objectType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			return reader.TokenType == JsonToken.String ? Resources.Load((string)reader.Value, objectType) : null;
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}
}

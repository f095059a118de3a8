using System;
using System.Reflection;
using Newtonsoft.Json;

namespace Seldevel.Utils
{
	/// <summary>
	/// Writes an Enumeration member as its stored Value and reads it back as that member of its
	/// type.
	/// </summary>
	public class EnumerationConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType.IsSubclassOf(typeof(Enumeration));
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue(((Enumeration)value).Value);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;
			return typeof(Enumeration).GetMethod(nameof(Enumeration.FromValueOrFirst), BindingFlags.Public | BindingFlags.Static)
				.MakeGenericMethod(objectType).Invoke(null, new object[] { Convert.ToInt16(reader.Value) });
		}
	}
}

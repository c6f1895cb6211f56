// Stands in for JsonFx.Json 1.x (JsonReader, JsonWriter, JsonIgnore), handing on to Newtonsoft.Json
// with JsonFx's rules: public fields and read/write properties, [JsonIgnore] skipped, enums by name,
// byte arrays as arrays of numbers (Newtonsoft's base64 default is not JsonFx's), nulls kept.
// JsonFileSystem is not JsonFx (it is the maker's, in src).
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class JsonIgnoreAttribute : Attribute { }

	public static class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings);
		}
	}

	public static class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, JsonFxSettings.Settings);
		}
	}

	static class JsonFxSettings
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new Resolver(),
			Converters = new List<JsonConverter> { new ByteArrayConverter(), new StringEnumConverter() },
			NullValueHandling = NullValueHandling.Include,
		};

		class Resolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				JsonProperty p = base.CreateProperty(member, ms);
				PropertyInfo pi = member as PropertyInfo;
				if (member.IsDefined(typeof(JsonIgnoreAttribute), true) || (pi != null && !(pi.CanRead && pi.CanWrite)))
					p.Ignored = true;
				return p;
			}
		}

		class ByteArrayConverter : JsonConverter
		{
			public override bool CanConvert(Type t) { return t == typeof(byte[]); }

			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer s)
			{
				writer.WriteStartArray();
				foreach (byte b in (byte[])value) writer.WriteValue((int)b);
				writer.WriteEndArray();
			}

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type t, object existing, JsonSerializer s)
			{
				if (reader.TokenType == JsonToken.Null) return null;
				List<byte> bytes = new List<byte>();
				while (reader.Read() && reader.TokenType != JsonToken.EndArray)
					bytes.Add(Convert.ToByte(reader.Value));
				return bytes.ToArray();
			}
		}
	}
}

// Stand-in for JsonFx.Json (JsonReader / JsonWriter): hands on to Newtonsoft.Json. Like JsonFx it reads and writes
// public fields and properties that have a setter (a get-only property is skipped), enums by name, invariant numbers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	public partial class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, JsonWriter.settings);
		}
	}

	public partial class JsonWriter
	{
		internal static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ContractResolver = new SettableMembers(),
			Converters = { new StringEnumConverter() },
			Culture = CultureInfo.InvariantCulture,
			DateParseHandling = DateParseHandling.None,
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, settings);
		}

		class SettableMembers : DefaultContractResolver
		{
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				return base.CreateProperties(type, memberSerialization).Where(p => p.Writable).ToList();
			}
		}
	}
}

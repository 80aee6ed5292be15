// Stand-in for JsonFx 1.4's JsonReader and JsonReaderSettings (the project's modified copy): JSON parsed by Newtonsoft.Json, mapped by JsonMapping.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	public class JsonReaderSettings
	{
		public bool AllowUnquotedObjectKeys;
		public string TypeHintName;
	}

	public class JsonReader
	{
		private readonly string input;
		private readonly JsonReaderSettings settings;

		public JsonReader(string input) : this(input, new JsonReaderSettings()) { }

		public JsonReader(string input, JsonReaderSettings settings)
		{
			this.input = input;
			this.settings = settings;
		}

		public object Deserialize()
		{
			return Deserialize(typeof(object));
		}

		public object Deserialize(Type type)
		{
			using (var reader = new JsonTextReader(new StringReader(input)) { DateParseHandling = DateParseHandling.None })
				return JsonMapping.Read(JToken.ReadFrom(reader), type, settings.TypeHintName);
		}

		public T Deserialize<T>()
		{
			return (T)Deserialize(typeof(T));
		}

		// Added by the project's copy: T is not applied, the elements come back untyped (dictionaries).
		public object DeserializeArray<T>()
		{
			return Deserialize();
		}

		public static T Deserialize<T>(string value)
		{
			return new JsonReader(value).Deserialize<T>();
		}
	}
}

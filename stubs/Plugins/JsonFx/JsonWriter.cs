// Stand-in for JsonFx 1.4's JsonWriter: objects written as JSON through Newtonsoft.Json by JsonMapping.
using System.Globalization;
using System.IO;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			var text = new StringWriter(CultureInfo.InvariantCulture);
			using (var writer = new Newtonsoft.Json.JsonTextWriter(text))
				JsonMapping.Write(writer, value);
			return text.ToString();
		}
	}
}
